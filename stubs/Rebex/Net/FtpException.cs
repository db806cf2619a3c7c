// Stands in for Rebex.Net.FtpException (paid Rebex library): thrown when an FTP operation fails.
using System;

namespace Rebex.Net
{
    public class FtpException : Exception
    {
        public FtpException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
