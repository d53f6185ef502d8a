/*
 * Tests how HudSettings loads, falls back and saves through the settings store that is written to
 * settings.json. The tests also cover the timer state and the Discord read state. The constructor
 * empties the store before each test. The "settings" collection keeps these tests from running in
 * parallel with HudWidgetTests, which uses the same process-wide store.
 */
using System.Globalization;
using OrbitHud.Services;
using Windows.Storage;

namespace OrbitHud.Tests;

/// <summary>
/// Every test here starts from an empty settings store.
/// </summary>
[Collection("settings")]
public class HudSettingsTests
{
    /// <summary>
    /// This is the same store instance that every HudSettings reads from, so values written here
    /// are what the next new HudSettings sees.
    /// </summary>
    private static readonly ApplicationDataContainerSettings Store = ApplicationData.Current.LocalSettings.Values;

    /// <summary>
    /// Clear also writes the empty set to the file, so the store is empty on disk as well as in
    /// memory.
    /// </summary>
    public HudSettingsTests() => Store.Clear();

    [Theory]
    [InlineData("de-DE", "de")]
    [InlineData("it-IT", "en")]
    public void EmptyStoreGivesDefaultsAndTheSystemLanguage(string system, string language)
    {
        var previous = CultureInfo.CurrentUICulture;
        // The UI culture is put back in finally so that a failed assertion doesn't leave later
        // tests on this thread running under another culture.
        CultureInfo.CurrentUICulture = new CultureInfo(system);
        try
        {
            var settings = new HudSettings();
            Assert.Equal(language, settings.Language);
            Assert.Equal("midnight", settings.Theme);
            Assert.Equal("full", settings.PerformancePreset);
            Assert.True(settings.Animations);
            Assert.Equal(TimeSpan.Zero, settings.Timer.Accumulated);
        }
        finally { CultureInfo.CurrentUICulture = previous; }
    }

    [Fact]
    public void UnknownStoredValuesFallBack()
    {
        // An unknown language and a wrongly cased theme fall back to the defaults. An unknown
        // preset string becomes "off", but a stored value of the wrong type (a number) gives the
        // default "full".
        Store["language"] = "it";
        Store["orbitTheme.v1"] = "Aurora";
        Store["performancePreset.v2"] = "turbo";
        var settings = new HudSettings();
        Assert.Equal("en", settings.Language);
        Assert.Equal("midnight", settings.Theme);
        Assert.Equal("off", settings.PerformancePreset);
        Store["performancePreset.v2"] = 2.0;
        Assert.Equal("full", new HudSettings().PerformancePreset);
    }

    [Fact]
    public void SavedValuesAreReadBackWithTheTimerRunningAndPaused()
    {
        var now = DateTimeOffset.Now;
        var settings = new HudSettings { Language = "fr", Theme = "ocean", PerformancePreset = "lite", Animations = false, LargeText = true, QuickSetupSeen = true, OfflineFriendsExpanded = true };
        // The timer starts two minutes ago, pauses one minute ago (one minute accumulated), then
        // starts again now. So the saved state is running, with one minute folded in and StartedAt
        // equal to now.
        settings.Timer.Toggle(now.AddMinutes(-2));
        settings.Timer.Toggle(now.AddMinutes(-1));
        settings.Timer.Toggle(now);
        settings.Save();
        var loaded = new HudSettings();
        Assert.False(loaded.SaveFailed);
        Assert.Equal(("fr", "ocean", "lite", false, true, true, true), (loaded.Language, loaded.Theme, loaded.PerformancePreset, loaded.Animations, loaded.LargeText, loaded.QuickSetupSeen, loaded.OfflineFriendsExpanded));
        Assert.Equal(TimeSpan.FromMinutes(1), loaded.Timer.Accumulated);
        Assert.Equal(now, loaded.Timer.StartedAt);
        // Pausing one minute later folds that minute in, which gives two minutes that persist with
        // no start time.
        loaded.Timer.Toggle(now.AddMinutes(1));
        loaded.Save();
        var paused = new HudSettings().Timer;
        Assert.Null(paused.StartedAt);
        Assert.Equal(TimeSpan.FromMinutes(2), paused.Accumulated);
    }

    [Theory]
    [InlineData(-1.0)]
    [InlineData(1e300)]
    public void CorruptStoredTimeRestartsAtZero(double elapsedMs)
    {
        // A negative count and one too large for a TimeSpan are both expected to restart the timer
        // at zero rather than fail.
        Store["timer.v1"] = new ApplicationDataCompositeValue { ["elapsedMs"] = elapsedMs };
        Assert.Equal(TimeSpan.Zero, new HudSettings().Timer.Accumulated);
    }

    [Fact]
    public void SaveFailedWhenTheStoreCannotBeWritten()
    {
        var settings = new HudSettings();
        var changes = 0;
        settings.Changed += () => changes++;
        // Putting a directory where settings.json goes makes the store's file write throw, and
        // Save is expected to report this through SaveFailed instead.
        var file = Path.Combine(ApplicationData.Current.LocalFolder.Path, "settings.json");
        File.Delete(file);
        Directory.CreateDirectory(file);
        try
        {
            settings.Save();
            Assert.True(settings.SaveFailed);
        }
        finally { Directory.Delete(file); }
        settings.Save();
        Assert.False(settings.SaveFailed);
        // Changed fires once per Save, whether that Save failed or succeeded.
        Assert.Equal(2, changes);
    }

    /// <summary>
    /// An 18-digit user id, the form that the read-state test shows survives a reload.
    /// </summary>
    private const string User = "100000000000000000";

    private static HudDiscordMessage Message(string id, string direction = "incoming") => new() { Id = id, Direction = direction };

    [Fact]
    public void ChatIsUnreadOnlyForANewIncomingLatestMessage()
    {
        var settings = new HudSettings();
        Assert.True(settings.IsDiscordUnread(User, Message("m1")));
        Assert.False(settings.IsDiscordUnread(User, Message("m1", "outgoing")));
        Assert.False(settings.IsDiscordUnread(User, null));
        Assert.True(settings.MarkDiscordRead(User, "m1"));
        Assert.False(settings.MarkDiscordRead(User, "m1"));
        Assert.False(settings.IsDiscordUnread(User, Message("m1")));
        Assert.True(settings.IsDiscordUnread(User, Message("m2")));
    }

    [Fact]
    public void ReadStateKeepsTheLatest50()
    {
        var settings = new HudSettings();
        // This marks 52 users in turn. Only the latest 50 are kept, so the first two (00 and 01)
        // are unread again.
        for (var index = 0; index < 52; index++) settings.MarkDiscordRead($"{User}{index:00}", "m");
        Assert.True(settings.IsDiscordUnread($"{User}00", Message("m")));
        Assert.True(settings.IsDiscordUnread($"{User}01", Message("m")));
        Assert.False(settings.IsDiscordUnread($"{User}02", Message("m")));
        Assert.False(settings.IsDiscordUnread($"{User}51", Message("m")));
    }

    [Fact]
    public void InboxIsSeededOnce()
    {
        var settings = new HudSettings();
        // The first seed marks m1 read and returns true. Every later seed is refused, even one
        // with a different message, and a saved settings object refuses it after reload too.
        Assert.True(settings.SeedDiscordInbox([new() { UserId = User, LastMessageId = "m1" }]));
        Assert.False(settings.SeedDiscordInbox([new() { UserId = User, LastMessageId = "m2" }]));
        Assert.False(settings.IsDiscordUnread(User, Message("m1")));
        settings.Save();
        Assert.False(new HudSettings().SeedDiscordInbox([]));
    }

    [Fact]
    public void ReadStateSurvivesReloadWithWellFormedKeysOnly()
    {
        var settings = new HudSettings();
        settings.MarkDiscordRead(User, "m1");
        settings.MarkDiscordRead("1234", "m1");
        settings.MarkDiscordRead("12345678901234567a", "m1");
        settings.MarkDiscordRead("123456789012345678901", "m1");
        settings.Save();
        ((ApplicationDataCompositeValue)Store["discordRead.v1"]!)["12345678901234567"] = 1.0;
        var loaded = new HudSettings();
        Assert.False(loaded.IsDiscordUnread(User, Message("m1")));
        foreach (var user in new[] { "1234", "12345678901234567a", "123456789012345678901" })
            Assert.True(loaded.IsDiscordUnread(user, Message("m1")));
        Assert.True(loaded.IsDiscordUnread("12345678901234567", Message("1")));
    }
}
