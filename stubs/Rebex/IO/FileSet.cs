// Stands in for Rebex.IO.FileSet (paid Rebex library): the set of remote items an operation works on.
namespace Rebex.IO
{
    public class FileSet
    {
        public FileSet(string basePath)
        {
            BasePath = basePath;
        }

        public string BasePath { get; }
    }
}
