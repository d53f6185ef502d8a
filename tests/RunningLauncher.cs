using System.Collections.Concurrent;
using System.Text;

namespace OrbitHud.Tests;

/// <summary>
/// Runs the launcher stand-in in process on a folder, answering with game "Demo Quest", and keeps
/// the lines it prints; disposing stops it.
/// </summary>
internal sealed class RunningLauncher : TextWriter
{
    private readonly ConcurrentQueue<string> lines = new();
    private readonly CancellationTokenSource stop = new();
    private readonly Task run;

    public RunningLauncher(string folder)
    {
        StandIn = new(folder, "de", "aurora", "Demo Quest", this);
        run = StandIn.RunAsync(stop.Token);
    }

    public LauncherStandIn StandIn { get; }
    public string[] Lines => [.. lines];
    public override Encoding Encoding => Encoding.UTF8;
    public override void WriteLine(string? value) => lines.Enqueue(value ?? "");

    public override async ValueTask DisposeAsync()
    {
        stop.Cancel();
        await run;
        stop.Dispose();
    }
}
