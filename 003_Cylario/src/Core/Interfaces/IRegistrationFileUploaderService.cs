/*
 * Declares an uploader that sends a byte array to a FileDestination, in both blocking and
 * Task-returning forms.
 */
using System.Threading.Tasks;
using Cylario.Core.Model;

namespace Cylario.Core.Interfaces
{
    public interface IRegistrationFileUploaderService
    {
        void UploadRegistrationData(FileDestination fileDestination, byte[] data);

        Task UploadRegistrationDataAsync(FileDestination fileDestination, byte[] data);
    }
}
