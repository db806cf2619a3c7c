/*
 * Mutable holder for a target Path and FileName, both null until assigned.
 */
namespace Cylario.Core.Model
{
    public class FileDestination
    {
        public string Path { get; set; }
        public string FileName { get; set; }
    }
}
