using Android.Content;

namespace Motoscan.Services;

/// <summary>
/// Reads single tags with the Zebra RFID reader built into the device (TC20, MC333R).
/// </summary>
internal class ZebraRFIDSingleTagScanner
{
    private readonly string _readerName;
    private readonly Context _context;

    public ZebraRFIDSingleTagScanner(string readerName, Context context)
    {
        _readerName = readerName;
        _context = context;
    }
}
