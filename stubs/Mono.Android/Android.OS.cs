// Stand-in for the Android.OS part of the Mono.Android package: Bundle, and the main thread's
// Looper and Handler (one dedicated thread with a queue and a SynchronizationContext).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// The main looper is a background thread started on first use rather than the process's own
    /// main thread, and an exception in posted work is logged and raised as UnhandledException
    /// instead of ending the app.
    /// </summary>
    public interface IParcelable
    {
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, Java.Lang.Object> values = new Dictionary<string, Java.Lang.Object>();

        public Java.Lang.Object Get(string key)
        {
            return key != null && values.TryGetValue(key, out var value) ? value : null;
        }

        public void PutString(string key, string value)
        {
            values[key] = value;
        }

        public void PutParcelable(string key, IParcelable value)
        {
            values[key] = (Java.Lang.Object)value;
        }

        public string GetString(string key)
        {
            return (string)Get(key);
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }
    }

    /// <summary>
    /// A message loop on one thread. The main looper's thread is the app's UI thread: posted work
    /// runs there one item at a time, and awaits started there resume there.
    /// </summary>
    public sealed class Looper
    {
        private static readonly object gate = new object();
        private static Looper mainLooper;
        [ThreadStatic] private static Looper current;

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;

        private Looper(string name)
        {
            thread = new Thread(Loop) { IsBackground = true, Name = name };
            thread.Start();
        }

        /// <summary>Raised (on the main thread) when posted work throws; the loop keeps running.</summary>
        public static event Action<Exception> UnhandledException;

        public static Looper MainLooper
        {
            get
            {
                lock (gate)
                {
                    return mainLooper ?? (mainLooper = new Looper("main"));
                }
            }
        }

        public static Looper MyLooper()
        {
            return current;
        }

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public Thread Thread => thread;

        internal void Enqueue(Action action)
        {
            queue.Add(action);
        }

        private void Loop()
        {
            current = this;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Unhandled exception on the main thread: " + ex);
                    UnhandledException?.Invoke(ex);
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                looper.Enqueue(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    looper.Enqueue(() =>
                    {
                        try { d(state); }
                        catch (Exception ex) { error = ex; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                    if (error != null)
                    {
                        throw error;
                    }
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Handler
    {
        private readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public Looper Looper => looper;

        public bool Post(Action action)
        {
            looper.Enqueue(action);
            // Always true here; this looper never quits, while Android's Post returns false after
            // a quit.
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
            {
                return Post(action);
            }
            Timer timer = null;
            // Each delay runs on its own timer, so two actions posted with the same delay may
            // reach the queue in either order, unlike Android's time-ordered queue.
            timer = new Timer(_ =>
            {
                timer.Dispose();
                looper.Enqueue(action);
            });
            timer.Change(delayMillis, Timeout.Infinite);
            return true;
        }
    }
}
