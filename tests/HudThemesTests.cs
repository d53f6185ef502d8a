/*
 * Checks that only an exact known theme id keeps its palette. Wrong case, a leading space, an
 * unknown id or null all normalize to midnight and get midnight's accent.
 */
using OrbitHud.Services;
using Windows.UI;

namespace OrbitHud.Tests;

public class HudThemesTests
{
    [Fact]
    public void KnownIdKeepsItsPaletteAndAnyOtherGivesMidnight()
    {
        Assert.Equal("aurora", HudThemes.Normalize("aurora"));
        Assert.Equal(Color.FromArgb(255, 45, 212, 191), HudThemes.Get("aurora").Accent);
        foreach (var id in new[] { "nebula", "Aurora", " midnight", null })
        {
            Assert.Equal("midnight", HudThemes.Normalize(id));
            Assert.Equal(Color.FromArgb(255, 63, 208, 255), HudThemes.Get(id).Accent);
        }
    }
}
