// Stand-in for the Android.App part of the Mono.Android package: Activity, Application and the
// [Activity]/[IntentFilter] attributes, with a small activity manager (ActivityThread) that creates
// activities on the main thread, runs OnCreate and keeps the task's back stack.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// Runs activities with no Android process behind them: one shared Application stands for every
    /// application context, activities are built by reflection through a parameterless constructor,
    /// and only OnCreate runs, always with a null saved state.
    /// </summary>
    public class Application : Context
    {
        private static readonly Application instance = new Application();

        public static Context Context => instance;

        public override Context ApplicationContext => instance;
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public bool IsTaskRoot => ActivityThread.IsTaskRoot(this);

        public bool IsFinishing { get; private set; }

        public Application Application => (Application)Application.Context;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            // Drops the activity from the stack at once, with no pause, stop or destroy callbacks.
            ActivityThread.Remove(this);
        }

        public void RunOnUiThread(Action action)
        {
            // Always queues the action, even when already on the main thread, where Android would
            // run it at once.
            new Handler(Looper.MainLooper).Post(action);
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }
    }

    /// <summary>
    /// The device's activity manager: starts activities on the main thread and keeps the task's
    /// stack (the first one is the task root; a NoHistory activity leaves once another starts).
    /// </summary>
    public static class ActivityThread
    {
        private static readonly object gate = new object();
        private static readonly List<Activity> stack = new List<Activity>();

        public static event Action<Activity> ActivityCreated;

        public static IReadOnlyList<Activity> Activities
        {
            get { lock (gate) { return stack.ToArray(); } }
        }

        public static Activity Current
        {
            get { lock (gate) { return stack.Count == 0 ? null : stack[stack.Count - 1]; } }
        }

        /// <summary>Creates the activity the intent names on the main thread and runs its OnCreate.</summary>
        public static Task<Activity> Start(Intent intent)
        {
            if (intent?.ComponentType == null)
            {
                throw new ArgumentException("The intent names no activity.");
            }
            var done = new TaskCompletionSource<Activity>(TaskCreationOptions.RunContinuationsAsynchronously);
            new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    var previous = Current;
                    var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
                    activity.Intent = intent;
                    lock (gate)
                    {
                        stack.Add(activity);
                    }
                    activity.PerformCreate(null);
                    if (previous != null && !previous.IsFinishing
                        && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    {
                        previous.Finish();
                    }
                    ActivityCreated?.Invoke(activity);
                    done.SetResult(activity);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                    throw;
                }
            });
            return done.Task;
        }

        internal static bool IsTaskRoot(Activity activity)
        {
            lock (gate)
            {
                return stack.Count > 0 && stack[0] == activity;
            }
        }

        internal static void Remove(Activity activity)
        {
            lock (gate)
            {
                stack.Remove(activity);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }
}
