/*
 * Turns Honeywell decode broadcasts into ScanDataReceived events and sends claim and release
 * broadcasts addressed to one data collection service package.
 */
using Android.Content;
using System;

namespace Motoscan.Receivers;

[BroadcastReceiver(Enabled = true, Exported = false)]
internal class HoneywellBroadcastReceiver : BroadcastReceiver
{
    private static string DATA_STRING_DATA = "data";
    private static string AIM = "aimId";
    public static string IntentAction = "com.honeywell.decode_action";
    public static string IntentCategory = "android.intent.category.DEFAULT";
    public static string ACTION_RELEASE_SCANNER = "com.honeywell.aidc.action.ACTION_RELEASE_SCANNER";
    public static string ACTION_CLAIM_SCANNER = "com.honeywell.aidc.action.ACTION_CLAIM_SCANNER";

    public event EventHandler<ScannerEventArgs> ScanDataReceived;

    public void ClaimScanner(Context context)
    {
        var intent = new Intent();
        // SetPackage limits delivery of this broadcast to that package; ReleaseScanner below does
        // the same.
        intent.SetPackage("com.intermec.datacollectionservice");
        intent.SetAction(ACTION_CLAIM_SCANNER);
        context.SendBroadcast(intent);
    }

    public void ReleaseScanner(Context context)
    {
        var intent = new Intent();
        intent.SetPackage("com.intermec.datacollectionservice");
        intent.SetAction(ACTION_RELEASE_SCANNER);
        context.SendBroadcast(intent);
    }

    public override void OnReceive(Context context, Intent i)
    {
        var version = i.GetIntExtra("version", 0);
        // A missing version extra reads as 0, so intents without a version of 1 or more are
        // ignored, as are other actions.
        if (version < 1 || !i.Action.Equals(IntentAction, StringComparison.CurrentCultureIgnoreCase))
            return;

        // Missing extras become empty strings; an empty barcode raises nothing.
        var data = i.GetStringExtra(DATA_STRING_DATA) ?? "";
        var aimCodeIdentifier = i.GetStringExtra(AIM) ?? "";

        if (ScanDataReceived != null && !string.IsNullOrEmpty(data))
        {
            // Data and RawData are identical, and the AIM identifier is passed through as received
            // rather than derived.
            ScanDataReceived(this, new ScannerEventArgs()
            {
                Data = data,
                RawData = data,
                AimCodeIdentifier = aimCodeIdentifier
            });
        }
    }
}
