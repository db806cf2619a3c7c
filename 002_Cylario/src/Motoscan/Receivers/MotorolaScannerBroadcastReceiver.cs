/*
 * Turns Zebra DataWedge decode broadcasts into ScanDataReceived events and exposes the action and
 * extra names other code uses to send a soft scan trigger.
 */
using Android.Content;
using System;

namespace Motoscan.Receivers;

[BroadcastReceiver(Enabled = true, Exported = false)]
internal class MotorolaScannerBroadcastReceiver : BroadcastReceiver
{
    private static string SOURCE_TAG = "com.motorolasolutions.emdk.datawedge.source";
    private static string LABEL_TYPE_TAG = "com.motorolasolutions.emdk.datawedge.label_type";
    private static string DATA_STRING_TAG = "com.motorolasolutions.emdk.datawedge.data_string";
    public static string IntentAction = "com.motorolasolutions.datawedge.decode_action";
    public static string IntentCategory = "android.intent.category.DEFAULT";
    public static string SoftScanTrigger = "com.motorolasolutions.emdk.datawedge.api.ACTION_SOFTSCANTRIGGER";
    public static string ExtraData = "com.motorolasolutions.emdk.datawedge.api.EXTRA_PARAMETER";

    public event EventHandler<ScannerEventArgs> ScanDataReceived;

    public override void OnReceive(Context context, Intent i)
    {
        // Only the decode action, compared without regard to case, is handled.
        if (!i.Action.Equals(IntentAction, StringComparison.CurrentCultureIgnoreCase))
        {
            return;
        }

        var data = i.GetStringExtra(DATA_STRING_TAG);

        if (ScanDataReceived != null && data != null)
        {
            var rawData = data;
            var symbology = i.GetStringExtra(LABEL_TYPE_TAG);

            // Drops the first 11 characters of the label type before comparing it with EAN128, so
            // the extra must be present and at least 11 characters long.
            symbology = symbology.Substring(11);

            var AimCodeIdentifier = "";

            if (symbology.Equals("EAN128", StringComparison.InvariantCultureIgnoreCase))
            {
                // For EAN128 the ASCII group separator (29) is removed from Data while RawData
                // keeps it, and the AIM identifier becomes ]C1; other symbologies get an empty
                // one.
                var charSeparator = (char)29;

                data = data.Replace(Convert.ToString(charSeparator), "");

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
