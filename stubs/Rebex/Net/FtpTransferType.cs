// Stands in for Rebex.Net.FtpTransferType (paid Rebex library).
namespace Rebex.Net
{
    public enum FtpTransferType
    {
        Ascii,
        Binary
    }
}
