/*
 * Receives scan broadcasts from the device's scanner service and raises ScanDataReceived with the
 * decoded text. For GS1-128 and EAN-128 codes, it removes the separator characters and sets the
 * AIM identifier. For other code types, the data passes through unchanged with an empty
 * identifier.
 */
using Android.Content;
using System;

namespace Motoscan.Receivers;

[BroadcastReceiver(Enabled = true, Exported = false)]
internal class CipherlabScannerBroadcastReceiver : BroadcastReceiver
{
    private static string DATA_STRING_TAG = "Decoder_Data";
    private static string CODE_TYPE_TAG = "Decoder_CodeType_String";
    public static string IntentAction = "com.cipherlab.barcodebaseapi.PASS_DATA_2_APP";
    public static string IntentCategory = "android.intent.category.DEFAULT";

    public event EventHandler<ScannerEventArgs> ScanDataReceived;

    public override void OnReceive(Context context, Intent i)
    {
        // The action is matched without regard to case.
        if (!i.Action.Equals(IntentAction, StringComparison.CurrentCultureIgnoreCase))
        {
            return;
        }

        var data = i.GetStringExtra(DATA_STRING_TAG);

        // Nothing happens when no one subscribes or the data extra is missing. The code type extra
        // may be absent, and it then counts as unmatched.
        if (ScanDataReceived != null && data != null)
        {
            var rawData = data;

            // "GS1-128", "GS1 128", "EAN-128", ... all become GS1128 / EAN128
            var codeType = (i.GetStringExtra(CODE_TYPE_TAG) ?? "").Replace("-", "").Replace(" ", "").Replace("_", "");

            var AimCodeIdentifier = "";

            if (codeType.Equals("GS1128", StringComparison.InvariantCultureIgnoreCase) ||
                codeType.Equals("EAN128", StringComparison.InvariantCultureIgnoreCase))
            {
                var charSeparator = (char)29;

                // Every character with code 29 is removed from Data, while RawData keeps the text
                // as scanned.
                data = data.Replace(Convert.ToString(charSeparator), "");

                // This is the same value as GS1128Barcode.AimCodeIdentifier.
                AimCodeIdentifier = "]C1";
            }

            ScanDataReceived(this, new ScannerEventArgs()
            {
                Data = data,
                RawData = rawData,
                AimCodeIdentifier = AimCodeIdentifier
            });
        }
    }
}
