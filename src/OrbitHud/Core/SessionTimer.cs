/*
 * A stopwatch-style timer whose state is an accumulated total plus an optional start time. Callers
 * pass the current time to every operation, so the class never reads the clock itself.
 */
namespace OrbitHud.Core;

public sealed class SessionTimer
{
    public TimeSpan Accumulated { get; private set; }
    public DateTimeOffset? StartedAt { get; private set; }
    public bool IsRunning => StartedAt is not null;
    public SessionTimer(TimeSpan accumulated = default,
        DateTimeOffset? startedAt = null)
    {
        Accumulated = accumulated < TimeSpan.Zero
            ? TimeSpan.Zero : accumulated;
        StartedAt = startedAt;
    }
    public TimeSpan Elapsed(DateTimeOffset now)
    {
        // A start time later than now gives a negative span, which is clamped to zero so it cannot
        // reduce the total.
        var running = StartedAt is { } started ? now - started :
            TimeSpan.Zero;
        return Accumulated + (running > TimeSpan.Zero ? running :
            TimeSpan.Zero);
    }
    public void Toggle(DateTimeOffset now)
    {
        if (IsRunning) { Accumulated = Elapsed(now); StartedAt = null; }
        else StartedAt = now;
    }
    public void Reset() { Accumulated = TimeSpan.Zero; StartedAt = null; }
    /// <summary>
    /// TotalHours lets the hours run past 24, so 26h 5m 3s formats as 26:05:03.
    /// </summary>
    public static string Format(TimeSpan elapsed) =>
        $"{(long)elapsed.TotalHours:00}:{elapsed.Minutes:00}:{elapsed.Seconds:00}";
}
