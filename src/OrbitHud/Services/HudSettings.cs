/*
 * Loads HUD preferences, per-user Discord read markers and session-timer state from the app's
 * local settings on construction, holds them as mutable properties, and writes everything back in
 * Save. Stored values are checked on load: an unsupported language falls back to "en", an unknown
 * performance preset becomes "off" while a missing one becomes "full", and a bad timer value
 * resets to zero. Read markers map a user ID to the last message ID read; the inbox is seeded
 * once, then markers are updated per message. Save hands the normalized preset to the bridge
 * client before writing, and raises Changed even when a handled write error occurs.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using Windows.Storage;
using OrbitHud.Core;

namespace OrbitHud.Services;

internal sealed class HudSettings
{
    private readonly ApplicationDataContainer container;
    /// <summary>
    /// Maps a user ID to the last message ID read; MarkDiscordRead trims it to 50 entries.
    /// </summary>
    private readonly OrderedDictionary<string, string> discordRead;

    public string Language { get; set; }
    public string Theme { get; set; }
    public bool Animations { get; set; }
    public bool LargeText { get; set; }
    public string PerformancePreset { get; set; }
    public bool QuickSetupSeen { get; set; }
    public bool OfflineFriendsExpanded { get; set; }
    public bool DiscordInboxSeeded { get; private set; }
    public SessionTimer Timer { get; }
    /// <summary>
    /// True when the last Save hit a COM or access error, false after a complete write.
    /// </summary>
    public bool SaveFailed { get; private set; }
    public event Action? Changed;
    public HudBridgeClient Bridge { get; }

    public HudSettings()
    {
        container = ApplicationData.Current.LocalSettings;
        discordRead = [];
        Bridge = new HudBridgeClient(Path.Combine(ApplicationData.Current.LocalFolder.Path, "OrbitBridge", "v1"));
        // The saved value wins; otherwise the UI culture's code is used, such as "de" for a German
        // UI, and kept only if it is in the supported list.
        var language = container.Values["language"] as string ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        Language = new[] { "en", "de", "es", "fr", "ru" }.Contains(language) ? language : "en";
        Theme = HudThemes.Normalize(container.Values["orbitTheme.v1"] as string);
        Animations = container.Values["animations"] as bool? ?? true;
        LargeText = container.Values["largeText"] as bool?
            ?? false;
        // A stored string is normalized, so "high" becomes "off"; only a missing or non-string
        // value gives "full".
        PerformancePreset = container.Values["performancePreset.v2"] is string savedPreset ? NormalizePerformancePreset(savedPreset) : "full";
        Bridge.PerformancePreset = PerformancePreset;
        QuickSetupSeen = container.Values["quickSetupSeen.v1"] as bool? ?? false;
        OfflineFriendsExpanded = container.Values["offlineFriendsExpanded.v1"] as bool? ?? false;
        DiscordInboxSeeded = container.Values["discordInboxSeeded.v1"] as bool? ?? false;
        // Only keys of 17 to 20 digits with string values are kept, so "abc" or an 8-digit key is
        // dropped.
        if (container.Values["discordRead.v1"] is ApplicationDataCompositeValue read)
            foreach (var entry in read.Where(entry => entry.Key.All(char.IsDigit) && entry.Key.Length is >= 17 and <= 20 && entry.Value is string))
                discordRead[entry.Key] = (string)entry.Value;
        var elapsedMs = (container.Values["timer.v1"] as ApplicationDataCompositeValue)?["elapsedMs"] as double? ?? 0;
        // NaN, infinity, a negative value or more than 36500 days resets elapsed time to zero.
        if (!double.IsFinite(elapsedMs) || elapsedMs < 0 || elapsedMs > TimeSpan.FromDays(36500).TotalMilliseconds) elapsedMs = 0;
        DateTimeOffset? started = null;
        // startedAt must parse in round-trip "O" format; otherwise the timer gets no start time.
        if ((container.Values["timer.v1"] as ApplicationDataCompositeValue)?["startedAt"] is string value
            && DateTimeOffset.TryParseExact(value, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var timestamp))
            started = timestamp;
        Timer = new(TimeSpan.FromMilliseconds(elapsedMs), started);
    }
    public bool IsDiscordUnread(string userId, HudDiscordMessage? message)
    {
        // A user with no marker yields null, so any incoming message counts as unread.
        return message is not null && message.Direction == "incoming" && discordRead.GetValueOrDefault(userId) != message.Id;
    }

    public bool MarkDiscordRead(string userId, string messageId)
    {
        // Returns false when the marker already matches, leaving the dictionary unchanged.
        if (discordRead.GetValueOrDefault(userId) == messageId) return false;
        discordRead[userId] = messageId;
        // Evicts from the front: the dictionary keeps insertion order, so a user just added is never
        // the one removed.
        while (discordRead.Count > 50) discordRead.Remove(discordRead.First().Key);
        return true;
    }

    public bool SeedDiscordInbox(IEnumerable<HudDiscordConversation> conversations)
    {
        // The flag is persisted by Save, so seeding is skipped after a restart too; seeding
        // overwrites existing markers and does not apply the 50-entry cap.
        if (DiscordInboxSeeded) return false;
        foreach (var conversation in conversations) discordRead[conversation.UserId] = conversation.LastMessageId;
        DiscordInboxSeeded = true;
        return true;
    }

    public void Save()
    {
        // Done before the try, so the bridge gets the preset even if persisting fails.
        Bridge.PerformancePreset = NormalizePerformancePreset(PerformancePreset);
        try
        {
            container.Values["language"] = Language;
            container.Values["orbitTheme.v1"] = Theme;
            container.Values["animations"] = Animations;
            container.Values["largeText"] = LargeText;
            container.Values["performancePreset.v2"] = NormalizePerformancePreset(PerformancePreset);
            container.Values["quickSetupSeen.v1"] = QuickSetupSeen;
            container.Values["offlineFriendsExpanded.v1"] = OfflineFriendsExpanded;
            container.Values["discordInboxSeeded.v1"] = DiscordInboxSeeded;
            // A fresh composite replaces the stored one, so markers evicted in memory do not
            // linger on disk.
            var readStates = new ApplicationDataCompositeValue();
            foreach (var pair in discordRead) readStates[pair.Key] = pair.Value;
            container.Values["discordRead.v1"] = readStates;
            var timerState = new ApplicationDataCompositeValue
            {
                ["elapsedMs"] = Timer.Accumulated.TotalMilliseconds
            };
            // With no start time the key is omitted, and loading then yields null.
            if (Timer.StartedAt is { } started)
                timerState["startedAt"] = started.ToString("O", CultureInfo.InvariantCulture);
            container.Values["timer.v1"] = timerState;
            SaveFailed = false;
        }
        catch (Exception exception) when (exception is COMException or UnauthorizedAccessException)
        {
            SaveFailed = true;
        }
        // Runs after success or a handled failure; any other exception propagates and skips it.
        Changed?.Invoke();
    }

    public static string NormalizePerformancePreset(string value) =>
        value is "lite" or "medium" or "full" ? value : "off";

}
