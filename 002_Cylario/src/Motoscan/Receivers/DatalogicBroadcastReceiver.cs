/*
 * Turns Datalogic decode broadcasts into ScanDataReceived events carrying the cleaned barcode, the
 * text before separator removal and an AIM identifier.
 */
using Android.Content;
using System;

namespace Motoscan.Receivers;

[BroadcastReceiver(Enabled = true, Exported = false)]
internal class DatalogicBroadcastReceiver : BroadcastReceiver
{

    private static string SOURCE_TAG = "com.motorolasolutions.emdk.datawedge.source";
    private static string LABEL_TYPE_TAG = "com.datalogic.decode.intentwedge.barcode_type";
    private static string DATA_STRING_TAG = "com.datalogic.decode.intentwedge.barcode_string";
    private static string DATA_STRING_DATA = "com.datalogic.decode.intentwedge.barcode_data";
    public static string IntentAction = "com.datalogic.decodewedge.decode_action";
    public static string IntentCategory = "com.datalogic.decodewedge.decode_category";
    public static string SoftScanTrigger = "com.motorolasolutions.emdk.datawedge.api.ACTION_SOFTSCANTRIGGER";
    public static string ExtraData = "com.motorolasolutions.emdk.datawedge.api.EXTRA_PARAMETER";

    public event EventHandler<ScannerEventArgs> ScanDataReceived;

    public override void OnReceive(Context context, Intent i)
    {
        // Broadcasts with any other action are ignored; the comparison ignores case.
        if (!i.Action.Equals(IntentAction, StringComparison.CurrentCultureIgnoreCase))
        {
            return;
        }

        var data = i.GetStringExtra(DATA_STRING_TAG);

        // Nothing is raised without a subscriber or when the intent has no barcode string.
        if (ScanDataReceived != null && data != null)
        {
            // CR LF pairs are removed before RawData is captured, so RawData differs from Data
            // only for GS1-128.
            data = data.Replace("\r\n", "");

            var rawData = data;

            var labelType = i.GetStringExtra(LABEL_TYPE_TAG) ?? "";

            var AimCodeIdentifier = "";

            if (labelType.Equals("GS1-128", StringComparison.InvariantCultureIgnoreCase))
            {
                // Character 29 is the ASCII group separator; it is removed from Data only and the
                // AIM identifier becomes ]C1. Any other label type, or a missing one, gives an
                // empty identifier.
                var charSeparator = (char)29;

                data = data.Replace(Convert.ToString(charSeparator), "");

                AimCodeIdentifier = "]C1";
            }

            ScanDataReceived(this, new ScannerEventArgs()
            {
                Data=data,
                RawData= rawData,
                AimCodeIdentifier = AimCodeIdentifier
            });
        }
    }

}
