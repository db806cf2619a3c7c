// Stand-in for Xamarin.Android's Android.OS: Bundle, Build, the main thread's Looper and Handler.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new();

        internal void Put(string key, object value) => _values[key] = value;
        internal T Get<T>(string key, T defaultValue) => _values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutString(string key, string value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public string GetString(string key) => Get<string>(key, null);
        public bool GetBoolean(string key) => Get(key, false);
        /// <summary>The value of that key when it is a Java object (e.g. a Uri extra), else null.</summary>
        public Java.Lang.Object Get(string key) => Get<Java.Lang.Object>(key, null);
    }

    /// <summary>An object an intent can carry as an extra (e.g. a Uri).</summary>
    public interface IParcelable { }

    public enum BuildVersionCodes { JellyBeanMr1 = 17, M = 23, Q = 29, UpsideDownCake = 34 }

    public static class Build
    {
        public static string Device => Environment.MachineName;

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }

    public sealed class Parcel : Java.Lang.Object { }

    public class Message : Java.Lang.Object
    {
        internal Action Callback;
        internal Handler Target;
    }

    /// <summary>
    /// The main thread's message queue. Until a thread calls PrepareMainLooper, work meant for the main thread runs at
    /// once on the calling thread; after it, work from other threads waits in the queue that Loop runs. Quit ends Loop
    /// and leaves the looper as it was before PrepareMainLooper.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private BlockingCollection<Message> _queue = new();
        private Thread _thread;

        public static Looper MainLooper { get; } = new Looper();

        public static void PrepareMainLooper() => MainLooper._thread = Thread.CurrentThread;

        /// <summary>Runs the main thread's messages until Quit.</summary>
        public static void Loop()
        {
            foreach (var msg in MainLooper._queue.GetConsumingEnumerable())
                msg.Target.DispatchMessage(msg);
            MainLooper._thread = null;
            MainLooper._queue = new();
        }

        public void Quit() => _queue.CompleteAdding();

        internal bool IsCurrentThread => _thread == null || _thread == Thread.CurrentThread;

        internal void Enqueue(Message msg)
        {
            if (_thread == null) msg.Target.DispatchMessage(msg);
            else if (!_queue.IsAddingCompleted) _queue.Add(msg);
        }

        private static readonly Handler Main = new Handler(MainLooper);

        /// <summary>Runs the action now when on the main thread, else queues it for the main thread.</summary>
        internal void Run(Action action)
        {
            if (IsCurrentThread) action();
            else Main.Post(action);
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        public Handler(Looper looper) { _looper = looper; }

        public bool Post(Action action)
        {
            _looper.Enqueue(new Message { Callback = action, Target = this });
            return true;
        }

        public virtual void DispatchMessage(Message msg) => msg.Callback?.Invoke();
    }
}
