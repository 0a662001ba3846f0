// Stand-in for the Android.Content part of the Mono.Android package: Context, Intent and
// BroadcastReceiver, with broadcasts delivered on the main thread to the receivers declared with
// [BroadcastReceiver] and [IntentFilter] (as the manifest would register them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Broadcasts reach only enabled [BroadcastReceiver] classes whose [IntentFilter] lists the
    /// intent's action, found by scanning every loaded assembly; categories, data and Exported play
    /// no part.
    /// </summary>
    public class Context : Java.Lang.Object
    {
        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual void StartActivity(Intent intent)
        {
            // Returns before the activity exists: it is created later on the main thread, and a
            // failure there reaches only the looper.
            ActivityThread.Start(intent);
        }

        public virtual void SendBroadcast(Intent intent)
        {
            var receivers = FindReceivers(intent.Action);
            var context = ApplicationContext;
            new Handler(Looper.MainLooper).Post(() =>
            {
                foreach (var type in receivers)
                {
                    var receiver = (BroadcastReceiver)Activator.CreateInstance(type);
                    receiver.OnReceive(context, intent);
                }
            });
        }

        private static List<Type> FindReceivers(string action)
        {
            var found = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    if (type.IsAbstract || !typeof(BroadcastReceiver).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    var receiver = type.GetCustomAttribute<BroadcastReceiverAttribute>();
                    if (receiver == null || !receiver.Enabled)
                    {
                        continue;
                    }
                    if (type.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)))
                    {
                        found.Add(type);
                    }
                }
            }
            return found;
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private readonly List<string> categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            // The context is ignored; only the class is kept.
            ComponentType = type;
        }

        public string Action { get; set; }

        public Bundle Extras { get; private set; }

        /// <summary>The activity class this intent names.</summary>
        public Type ComponentType { get; }

        public ICollection<string> Categories => categories;

        public Intent AddCategory(string category)
        {
            if (!categories.Contains(category))
            {
                categories.Add(category);
            }
            return this;
        }

        public bool HasCategory(string category)
        {
            return categories.Contains(category);
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras ?? (Extras = new Bundle())).PutString(name, value);
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            Extras = extras;
            return this;
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }
}
