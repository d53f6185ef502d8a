using OrbitHud;
using OrbitHud.Core;
using OrbitHud.Services;

// Does Game Bar's part: starts the widget, shows its panel for a few seconds, then hides it.
var widget = new HudWidget();
var settings = widget.Settings;
var bridge = settings.Bridge;
bridge.Changed += () => Console.WriteLine(
    $"{HudText.Get(bridge.Connected ? HudKey.Connected : HudKey.Disconnected, settings.Language)} · {bridge.Snapshot?.Session.GameName ?? "no game"}");
widget.OnVisibleChanged(true);

settings.Timer.Toggle(DateTimeOffset.Now);
var accent = HudThemes.Get(settings.Theme).Accent;
Console.WriteLine($"Timer {(settings.Timer.IsRunning ? "running" : "paused")} at {SessionTimer.Format(settings.Timer.Elapsed(DateTimeOffset.Now))}");
Console.WriteLine($"Theme {settings.Theme}, accent #{accent.R:X2}{accent.G:X2}{accent.B:X2}");
settings.Save();
Console.WriteLine(settings.SaveFailed ? "Settings could not be saved" : "Settings saved");

await Task.Delay(TimeSpan.FromSeconds(3));
widget.OnVisibleChanged(false);
// The hide goes out in the background; give it time to reach the launcher before exiting.
await Task.Delay(TimeSpan.FromSeconds(1));
