/*
 * Checks SessionTimer arithmetic against fixed instants counted from the Unix epoch, so the real
 * clock never matters.
 */
using OrbitHud.Core;

namespace OrbitHud.Tests;

public class SessionTimerTests
{
    private static readonly DateTimeOffset Start = DateTimeOffset.UnixEpoch;

    [Fact]
    public void PauseFoldsTheRunningSpanAndResetClearsAll()
    {
        var timer = new SessionTimer(TimeSpan.FromMinutes(1));
        timer.Toggle(Start);
        // One minute was already accumulated and the timer has run for two, so 1 + 2 = 3 minutes.
        Assert.Equal(TimeSpan.FromMinutes(3), timer.Elapsed(Start.AddMinutes(2)));
        timer.Toggle(Start.AddMinutes(2));
        Assert.False(timer.IsRunning);
        Assert.Equal(TimeSpan.FromMinutes(3), timer.Accumulated);
        // While paused, the elapsed time stays at the accumulated three minutes, however late it
        // is read.
        Assert.Equal(TimeSpan.FromMinutes(3), timer.Elapsed(Start.AddHours(5)));
        timer.Toggle(Start.AddHours(5));
        // Reset clears both the running start and the accumulated time.
        timer.Reset();
        Assert.Null(timer.StartedAt);
        Assert.Equal(TimeSpan.Zero, timer.Elapsed(Start.AddHours(6)));
    }

    [Fact]
    public void StartLaterThanNowAddsNothing() =>
        Assert.Equal(TimeSpan.FromSeconds(5), new SessionTimer(TimeSpan.FromSeconds(5), Start.AddMinutes(1)).Elapsed(Start));

    [Fact]
    public void FormatDoesNotWrapHoursAt24() =>
        Assert.Equal("26:05:09", SessionTimer.Format(new TimeSpan(26, 5, 9)));
}
