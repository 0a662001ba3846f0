// The device stand-in: starts the Android head as a launcher tap does (the activity marked
// MainLauncher, created on the main thread with the MAIN/LAUNCHER intent), waits until the app's
// MainPage is shown and its OnStart ran, and lets callers act on the app on the main thread.
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

namespace AndroidHost;

public sealed class Launcher
{
    public const string HeadAssemblyName = "Rallanix.Android";

    private static readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);
    private static Launcher running;

    private Launcher(HeadlessWindow window)
    {
        Window = window;
    }

    public HeadlessWindow Window { get; }

    public Application App => Window.Application;

    /// <summary>The activity marked [Activity(MainLauncher = true)] in the head.</summary>
    public static Type FindLauncherActivity()
    {
        var head = Assembly.Load(HeadAssemblyName);
        return head.GetTypes().Single(t => typeof(Activity).IsAssignableFrom(t)
            && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
    }

    /// <summary>Starts the app once per process (later calls return the running one).</summary>
    public static async Task<Launcher> StartAsync(TimeSpan? timeout = null)
    {
        await gate.WaitAsync();
        try
        {
            if (running != null)
            {
                return running;
            }
            var intent = new Intent(Android.App.Application.Context, FindLauncherActivity()) { Action = Intent.ActionMain };
            intent.AddCategory(Intent.CategoryLauncher);
            Exception failure = null;
            Action<Exception> onFailure = ex => failure ??= ex;
            Looper.UnhandledException += onFailure;
            var previous = HeadlessWindow.Current;
            try
            {
                await ActivityThread.Start(intent);
                var limit = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(60));
                while (!(HeadlessWindow.Current is { Started: true } window && window != previous && window.Application.MainPage != null))
                {
                    if (failure != null)
                    {
                        throw new InvalidOperationException("The app failed to start: " + failure.Message, failure);
                    }
                    if (DateTime.UtcNow > limit)
                    {
                        throw new TimeoutException("The app did not show its MainPage in time (activity: "
                            + ActivityThread.Current?.GetType().FullName + ").");
                    }
                    await Task.Delay(20);
                }
            }
            finally
            {
                Looper.UnhandledException -= onFailure;
            }
            running = new Launcher(HeadlessWindow.Current);
            return running;
        }
        finally
        {
            gate.Release();
        }
    }

    /// <summary>
    /// Starts the app again as a device does after its process was killed: the task's activities
    /// are gone and the launcher intent loads a new App (settings and stored data are kept).
    /// </summary>
    public static async Task<Launcher> RestartAsync(TimeSpan? timeout = null)
    {
        await gate.WaitAsync();
        try
        {
            if (running != null)
            {
                await running.RunOnMainThreadAsync(() =>
                {
                    foreach (var activity in ActivityThread.Activities)
                    {
                        activity.Finish();
                    }
                });
            }
            running = null;
        }
        finally
        {
            gate.Release();
        }
        return await StartAsync(timeout);
    }

    public Task<T> RunOnMainThreadAsync<T>(Func<Task<T>> action)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        new Handler(Looper.MainLooper).Post(async () =>
        {
            try
            {
                done.SetResult(await action());
            }
            catch (Exception ex)
            {
                done.SetException(ex);
            }
        });
        return done.Task;
    }

    public Task<T> RunOnMainThreadAsync<T>(Func<T> action)
    {
        return RunOnMainThreadAsync(() => Task.FromResult(action()));
    }

    public Task RunOnMainThreadAsync(Func<Task> action)
    {
        return RunOnMainThreadAsync(async () =>
        {
            await action();
            return true;
        });
    }

    public Task RunOnMainThreadAsync(Action action)
    {
        return RunOnMainThreadAsync(() =>
        {
            action();
            return true;
        });
    }

    /// <summary>The app leaves the screen (the activity stops): Forms sends OnSleep.</summary>
    public Task SleepAsync()
    {
        return RunOnMainThreadAsync(() => App.SendSleep());
    }

    /// <summary>Polls the condition on the main thread until it holds; false once the timeout passes.</summary>
    public async Task<bool> WaitUntilAsync(Func<bool> condition, TimeSpan timeout)
    {
        var limit = DateTime.UtcNow + timeout;
        while (true)
        {
            if (await RunOnMainThreadAsync(condition))
            {
                return true;
            }
            if (DateTime.UtcNow > limit)
            {
                return false;
            }
            await Task.Delay(25);
        }
    }

    /// <summary>The page on screen (a modal page when one is open).</summary>
    public Task<Page> GetShownPageAsync()
    {
        return RunOnMainThreadAsync(() => Shown(Window.TopPage));
    }

    /// <summary>e.g. "NavigationPage > Ns.EntryPage" or "Shell //home > Ns.MainPage".</summary>
    public Task<string> DescribeShownPageAsync()
    {
        return RunOnMainThreadAsync(() => Describe(Window.Application.MainPage)
            + string.Concat(Window.ModalStack.Select(m => " | modal " + Describe(m))));
    }

    private static Page Shown(Page page)
    {
        switch (page)
        {
            case Shell shell:
                return shell.CurrentPage;
            case NavigationPage navigation:
                return navigation.CurrentPage;
            default:
                return page;
        }
    }

    private static string Describe(Page page)
    {
        switch (page)
        {
            case null:
                return "(none)";
            case Shell shell:
                return "Shell " + shell.CurrentState?.Location?.OriginalString + " > " + shell.CurrentPage?.GetType().FullName;
            case NavigationPage navigation:
                return "NavigationPage > " + navigation.CurrentPage?.GetType().FullName;
            default:
                return page.GetType().FullName;
        }
    }
}
