/*
 * SendMessageAdded broadcasts an intent carrying the changed message ids under IntentAction, and a
 * registered instance's OnReceive turns that intent back into a list and raises MessageChanged for
 * its subscribers. Sender and receiver agree only through the action string and the ids extra key.
 */
using System;
using System.Collections.Generic;
using Android.Content;

namespace Cylario.BroadcastReceivers
{
    /// <summary>
    /// Tells the open screens that messages of the message center were added or changed.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class MessageCenterBroadcastReceiver : BroadcastReceiver
    {
        public static string IntentAction = "velvimex.motoscan.messagecenter.CHANGE";
        private static string EXTRA_IDS = "ids";

        public event EventHandler<MessageCenterMessagesChangedEventArgs> MessageChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            // Any other action is ignored without raising the event.
            if (intent.Action != IntentAction)
                return;

            MessageChanged?.Invoke(this, new MessageCenterMessagesChangedEventArgs
            {
                Ids = new List<int>(intent.GetIntArrayExtra(EXTRA_IDS) ?? new int[0])
            });
        }

        public static void SendMessageAdded(Context context, List<int> ids)
        {
            Intent intent = new Intent(IntentAction);
            // The ids list must not be null, because ToArray is called on it.
            intent.PutExtra(EXTRA_IDS, ids.ToArray());
            context.SendBroadcast(intent);
        }
    }

    public class MessageCenterMessagesChangedEventArgs : EventArgs
    {
        public List<int> Ids = new List<int>();
    }
}
