// Stand-in for Xamarin.Android's Java.Util bindings: Timer and TimerTask over System.Threading timers, Observable, Objects, AtomicInteger.
using System.Collections.Generic;
using System.Threading;

namespace Java.Util
{
    /// <summary>Java's java.util.Observable; no public properties, so subclasses stay plain sqlite-net tables.</summary>
    public class Observable : Java.Lang.Object { }

    public sealed class Objects : Java.Lang.Object { }

    public abstract class TimerTask : Java.Lang.Object
    {
        internal System.Threading.Timer Timer;
        public abstract void Run();

        public bool Cancel()
        {
            var timer = Interlocked.Exchange(ref Timer, null);
            timer?.Dispose();
            return timer != null;
        }
    }

    /// <summary>Runs each scheduled task on a thread-pool thread after its delay; Cancel drops the tasks not yet run.</summary>
    public class Timer : Java.Lang.Object
    {
        private readonly List<TimerTask> _tasks = new();
        private bool _cancelled;

        public void Schedule(TimerTask task, long delay)
        {
            lock (_tasks)
            {
                if (_cancelled) throw new System.InvalidOperationException("Timer already cancelled.");
                _tasks.Add(task);
                task.Timer = new System.Threading.Timer(_ => { if (task.Cancel()) task.Run(); }, null, Timeout.Infinite, Timeout.Infinite);
                task.Timer.Change(delay, Timeout.Infinite);
            }
        }

        public void Cancel()
        {
            lock (_tasks)
            {
                _cancelled = true;
                foreach (var task in _tasks) task.Cancel();
                _tasks.Clear();
            }
        }
    }
}

namespace Java.Util.Concurrent.Atomic
{
    public class AtomicInteger : Java.Lang.Object
    {
        private int _value;
        public AtomicInteger(int initialValue) { _value = initialValue; }
        public int Get() => Volatile.Read(ref _value);
        public bool CompareAndSet(int expect, int update) => Interlocked.CompareExchange(ref _value, update, expect) == expect;
    }
}
