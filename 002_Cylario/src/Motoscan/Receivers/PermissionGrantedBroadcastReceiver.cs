/*
 * Relays a request code through a broadcast: SendPermissionGranted sends it under the receiver's
 * action and OnReceive raises PermissonGranted with it. The manifest filter and IntentAction hold
 * the same string, so both must change together.
 */
using Android.App;
using Android.Content;
using System;

namespace Motoscan.Receivers;

[BroadcastReceiver(Enabled = true, Exported = false)]
[IntentFilter(new[] { "velvimex.motoscan.permisson.CHANGE" })]
internal class PermissionGrantedBroadcastReceiver : BroadcastReceiver
{
    public static string IntentAction = "velvimex.motoscan.permisson.CHANGE";
    public static string IntentCategory = "android.intent.category.DEFAULT";

    public event PermissonGrantedEventHandler PermissonGranted;

    public delegate void PermissonGrantedEventHandler(object sender, PermissonGrantedEventArgs e);

    public override void OnReceive(Context context, Intent intent)
    {
        // Uses ordinal string equality, unlike the scanner receivers; a missing Request_code reads
        // as 0, and the null-conditional call keeps an instance without subscribers from throwing.
        if (intent.Action != IntentAction)
            return;
        PermissonGranted?.Invoke(this, new PermissonGrantedEventArgs()
        {
            RequestCode = intent.GetIntExtra("Request_code", 0)
        });
    }

    public static void SendPermissionGranted(Context context, int requestCode)
    {
        Intent intent = new Intent(PermissionGrantedBroadcastReceiver.IntentAction);
        intent.PutExtra("Request_code", requestCode);
        context.SendBroadcast(intent);

    }
}

internal class PermissonGrantedEventArgs : MotoscanEventArgs
{
    public int RequestCode;
}
