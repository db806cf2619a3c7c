using System;

namespace Motoscan.Receivers
{
    /// <summary>
    /// Defines ScanDataReceived event arguments
    /// </summary>
    public class ScannerEventArgs : EventArgs
    {
        public string Data = "";
        public string RawData = "";
        public string AimCodeIdentifier;
    }
}
