/*
 * Declares a downloader contract in paired blocking and Task-returning forms: reading a
 * DatabaseVersionId, and downloading a database given the current id.
 */
using System.Threading.Tasks;
using Cylario.Core.Model;

namespace Cylario.Core.Interfaces
{
    public interface IRegistrationDatabaseDownloaderService
    {
        Task<DatabaseVersionId> GetDatabaseIdAsync();

        DatabaseVersionId GetDatabaseId();

        string DownloaderName { get; }

        void DownloadDatabase(DatabaseVersionId currentDatabaseId);

        Task DownloadDatabaseAsync(DatabaseVersionId currentDatabaseId);
    }
}
