/*
 * Runs a real HudWidget against a RunningLauncher in the bridge folder that the widget uses under
 * LocalState/OrbitBridge/v1. It checks the preset sent with polls while the panel is shown, and
 * the hide sent when it is hidden.
 */
using Windows.Storage;

namespace OrbitHud.Tests;

[Collection("settings")]
public class HudWidgetTests
{
    [Fact]
    public async Task ShownPanelPollsWithTheSavedPresetAndHiddenTellsTheLauncher()
    {
        ApplicationData.Current.LocalSettings.Values.Clear();
        var folder = Path.Combine(ApplicationData.Current.LocalFolder.Path, "OrbitBridge", "v1");
        // Old request and response files are removed so the widget can't pick up a reply from an
        // earlier run.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        await using var launcher = new RunningLauncher(folder);
        var widget = new HudWidget();
        var changed = new TaskCompletionSource();
        widget.Settings.Bridge.Changed += () => changed.TrySetResult();
        widget.OnVisibleChanged(true);
        await changed.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.True(widget.Settings.Bridge.Connected);
        Assert.Equal("Demo Quest", widget.Settings.Bridge.Snapshot!.Session.GameName);
        // After Save, later polls carry the new preset without the panel being shown again.
        widget.Settings.PerformancePreset = "lite";
        widget.Settings.Save();
        await Until(() => launcher.Lines.Contains("snapshot preset=lite"));
        widget.OnVisibleChanged(false);
        await Until(() => launcher.Lines[^1] == "hide preset=lite");
        // The first poll went out before the change, with the default preset "full" from the
        // cleared store.
        Assert.Equal("snapshot preset=full", launcher.Lines[0]);
    }

    private static async Task Until(Func<bool> condition)
    {
        // This polls up to 100 times at 50 ms, about five seconds, then asserts once more so that
        // a timeout shows up as a test failure.
        for (var wait = 0; wait < 100 && !condition(); wait++) await Task.Delay(50);
        Assert.True(condition());
    }
}
