// Stands in for Rebex.Net.IFtp (paid Rebex library): the members the FTP helpers call.
using System.Threading.Tasks;

namespace Rebex.Net
{
    public interface IFtp
    {
        long GetFileLength(string remotePath);

        Task<long> GetFileLengthAsync(string remotePath, object state);
    }
}
