using OrbitHud.Services;

namespace OrbitHud;

/// <summary>
/// The widget's start, created by Game Bar: it loads the settings, which create the bridge and the
/// timer, and polls the launcher only while the panel is shown.
/// </summary>
internal sealed class HudWidget
{
    internal HudSettings Settings { get; } = new();

    internal void OnVisibleChanged(bool visible) => Settings.Bridge.SetActive(visible);
}
