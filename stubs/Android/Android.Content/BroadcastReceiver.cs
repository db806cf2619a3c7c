// Stand-in for Xamarin.Android's Android.Content.BroadcastReceiver and its manifest attributes: receivers registered in-process.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Registered = new();

        public abstract void OnReceive(Context context, Intent intent);

        internal static void Register(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Registered) Registered.Add((receiver, filter));
        }

        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (Registered)
            {
                if (Registered.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>Each matching registration gets OnReceive on the main thread.</summary>
        internal static void Deliver(Context context, Intent intent)
        {
            (BroadcastReceiver Receiver, IntentFilter Filter)[] matching;
            lock (Registered) matching = Registered.Where(r => r.Filter.Matches(intent)).ToArray();
            foreach (var (receiver, _) in matching)
                Looper.MainLooper.Run(() => receiver.OnReceive(context, intent));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// The actions are discarded here, unlike Xamarin.Android, which writes them into the
        /// manifest's intent filter.
        /// </summary>
        public IntentFilterAttribute(string[] actions) { }
    }
}
