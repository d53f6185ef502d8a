/*
 * Checks that HudText.Get and HudText.Culture accept the same language codes. Only exact lowercase
 * en, de, es, fr and ru are taken; uppercase, region-qualified and null codes fall back to English
 * text and the en-US culture.
 */
using OrbitHud.Services;

namespace OrbitHud.Tests;

public class HudTextTests
{
    [Theory]
    [InlineData("de", "Abbrechen", "de-DE")]
    [InlineData("es", "Cancelar", "es-ES")]
    [InlineData("fr", "Annuler", "fr-FR")]
    [InlineData("ru", "Отмена", "ru-RU")]
    [InlineData("en", "Cancel", "en-US")]
    [InlineData("DE", "Cancel", "en-US")]
    [InlineData("fr-FR", "Cancel", "en-US")]
    [InlineData(null, "Cancel", "en-US")]
    public void TextAndCultureFollowTheSameLanguageCodes(string? language, string text, string culture)
    {
        // The null-forgiving operator lets the null case reach both methods.
        Assert.Equal(text, HudText.Get(HudKey.Cancel, language!));
        Assert.Equal(culture, HudText.Culture(language!).Name);
    }

    [Fact]
    public void EveryKeyHasTextInEveryLanguage()
    {
        foreach (var key in Enum.GetValues<HudKey>())
            foreach (var language in new[] { "en", "de", "es", "fr", "ru" })
                Assert.NotEmpty(HudText.Get(key, language));
    }
}
