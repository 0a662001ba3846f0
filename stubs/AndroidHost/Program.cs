// The device stand-in's program: starts the app as a launcher tap does, prints the page shown (and
// each later change) and keeps the main loop alive until Ctrl+C or stdin closes; --once exits after
// the first print. On leaving, the app gets OnSleep as when its activity stops.
using AndroidHost;

var once = args.Contains("--once");
Launcher launcher;
try
{
    launcher = await Launcher.StartAsync();
}
catch (Exception ex)
{
    Console.Error.WriteLine("Start failed: " + ex);
    return 1;
}

var shown = await launcher.DescribeShownPageAsync();
Console.WriteLine("Shown: " + shown);
if (once)
{
    return 0;
}

var stop = new CancellationTokenSource();
Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    stop.Cancel();
};
_ = Task.Run(() =>
{
    while (Console.In.ReadLine() != null)
    {
    }
    stop.Cancel();
});
while (!stop.IsCancellationRequested)
{
    try
    {
        await Task.Delay(500, stop.Token);
    }
    catch (TaskCanceledException)
    {
        break;
    }
    var now = await launcher.DescribeShownPageAsync();
    if (now != shown)
    {
        shown = now;
        Console.WriteLine("Shown: " + shown);
    }
}
await launcher.SleepAsync();
return 0;
