/*
 * Data classes mirror the JSON passed through the bridge folder. HudBridgeClient writes
 * HudRequest, and it reads back HudResponse with its nested snapshot and page types. The client's
 * serializer options map these properties to camel-case names, read them case-insensitively and
 * drop null values on write. Property initialisers serve as defaults when a property is absent
 * from incoming JSON, so collections read as empty rather than null and most status strings start
 * as a not-available value.
 */
using System.Text.Json;

namespace OrbitHud.Services;

/// <summary>
/// One command to the other side; fields a command does not use are left null so they are omitted
/// from the JSON. HudBridgeClient.SendCoreAsync overwrites Protocol, ClientId, RequestId, ServerId
/// and IssuedAt on each attempt, so values callers put there have no effect.
/// </summary>
sealed class HudRequest
{
    public int Protocol { get; set; }
    public string ClientId { get; set; } = "";
    public string RequestId { get; set; } = "";
    /// <summary>
    /// Null until the client accepts its first reply; while null, it is absent from the written
    /// JSON.
    /// </summary>
    public string? ServerId { get; set; }
    /// <summary>
    /// Unix time in milliseconds when each attempt is written.
    /// </summary>
    public long IssuedAt { get; set; }
    /// <summary>
    /// HudBridgeClient also picks the reply timeout from this value.
    /// </summary>
    public string Command { get; set; } = "snapshot";
    /// <summary>
    /// If a caller leaves this null, HudBridgeClient fills it from its own PerformancePreset before
    /// sending.
    /// </summary>
    public string? PerformancePreset { get; set; }
    public double? Volume { get; set; }
    public bool? Muted { get; set; }
    public string? ModeId { get; set; }
    public string? MonitorId { get; set; }
    public string? TransactionId { get; set; }
    public string? GameId { get; set; }
    public int? Offset { get; set; }
    public string? Filter { get; set; }
    public string? PowerAction { get; set; }
    public bool? Confirmed { get; set; }
    public string? FriendsFilter { get; set; }
    public bool? FriendsRefresh { get; set; }
    public string? DiscordUserId { get; set; }
    public string? DiscordContent { get; set; }
    public string? ProfileId { get; set; }
    /// <summary>
    /// With value fan-profile on a handheld-control command, this raises the reply timeout from 12
    /// to 360 seconds.
    /// </summary>
    public string? ControlId { get; set; }
    /// <summary>
    /// Typed as object, so System.Text.Json writes whatever is assigned according to its runtime
    /// type: a number stays a number, a string a string.
    /// </summary>
    public object? ControlValue { get; set; }
    public HudAyaneoControllerRgb? AyaneoRgb { get; set; }
    public string? AyaneoModuleSide { get; set; }
    public string? ConfirmationToken { get; set; }
    public int? Limit { get; set; }
    public int? FrameLimit { get; set; }
}

/// <summary>
/// A reply read from response.json. The client accepts it only when Protocol is 1, ClientId and
/// RequestId echo the request, ServerId parses as a GUID and ProducedAt is recent; otherwise it
/// waits as if nothing had been written.
/// </summary>
sealed class HudResponse
{
    public int Protocol { get; set; }
    public string ClientId { get; set; } = "";
    public string RequestId { get; set; } = "";
    public string ServerId { get; set; } = "";
    /// <summary>
    /// Unix milliseconds compared with the local clock; 10000 or more away in either direction
    /// makes the reply count as stale.
    /// </summary>
    public long ProducedAt { get; set; }
    /// <summary>
    /// When false, Error becomes the message of an InvalidOperationException (unavailable if null).
    /// The exception is a first stale-server error, which can lead to one resend.
    /// </summary>
    public bool Ok { get; set; }
    public string? Error { get; set; }
    /// <summary>
    /// When present, it replaces HudBridgeClient.Snapshot even on a failed reply. The other
    /// sections reach callers only through the returned object, which happens only when Ok is true.
    /// </summary>
    public HudSnapshot? Snapshot { get; set; }
    public HudAchievementPage? Achievements { get; set; }
    public HudFriendsPage? Friends { get; set; }
    public HudDiscordInbox? DiscordInbox { get; set; }
    public HudDiscordHistory? DiscordHistory { get; set; }
    public HudDiscordSendResult? DiscordSend { get; set; }
    public HudGamePicture? GamePicture { get; set; }
    public HudAyaneoEjectConfirmation? AyaneoEject { get; set; }
    public string? ReturnUri { get; set; }
}

/// <summary>
/// Polled every 750 ms while a view is active. Session, Audio and Display are initialised, so they
/// can be dereferenced when the JSON omits them; the remaining sections stay null when absent and
/// need null checks.
/// </summary>
sealed class HudSnapshot
{
    public string Language { get; set; } = "en";
    public string? Theme { get; set; }
    public string LauncherVersion { get; set; } = "";
    /// <summary>
    /// Pass through HudBridgeClient.ArtworkUri, which returns null for any value not matching its
    /// file-name pattern.
    /// </summary>
    public string? ArtworkFile { get; set; }
    public HudSession Session { get; set; } = new();
    public HudAudio Audio { get; set; } = new();
    public HudSpotify? Spotify { get; set; }
    public HudDisplay Display { get; set; } = new();
    public HudMonitorLayout? MonitorLayout { get; set; }
    public HudPerformance? Performance { get; set; }
    public HudGamePerformance? GamePerformance { get; set; }
    public HudHandheld? Handheld { get; set; }
    public HudHandheldControl? HandheldControl { get; set; }
    public HudDesktop? Desktop { get; set; }
    public HudGamePictures? GamePictures { get; set; }
    public HudFriendsSummary? Friends { get; set; }
}

/// <summary>
/// State defaults to idle and Applied to an empty array when the section has no data.
/// </summary>
sealed class HudGamePerformance
{
    public string State { get; set; } = "idle";
    public string? GameId { get; set; }
    public int? FrameLimit { get; set; }
    public string[] Applied { get; set; } = [];
}

/// <summary>
/// Metrics are nullable so a missing reading stays null instead of showing as zero; State and both
/// source strings default to unavailable.
/// </summary>
sealed class HudPerformance
{
    public long SampledAt { get; set; }
    public bool Stale { get; set; }
    public string State { get; set; } = "unavailable";
    public double? Fps { get; set; }
    public double? FrameTimeMs { get; set; }
    public string FrameSource { get; set; } = "unavailable";
    public double? AverageFps { get; set; }
    public double? OnePercentLowFps { get; set; }
    public double? PointOnePercentLowFps { get; set; }
    public double? FrameTimeP95Ms { get; set; }
    public double? CpuUsagePercent { get; set; }
    public double? GpuUsagePercent { get; set; }
    public string GpuSource { get; set; } = "unavailable";
    public double? MemoryUsedBytes { get; set; }
    public double? MemoryTotalBytes { get; set; }
    public double? VramUsedBytes { get; set; }
    public bool RtssAvailable { get; set; }
    public bool OverlayActive { get; set; }
}

sealed class HudGamePictures
{
    public bool Unlocked { get; set; }
    public bool CanCapture { get; set; }
}

sealed class HudGamePicture
{
    public long CapturedAt { get; set; }
}

/// <summary>
/// Not sealed because HudFriendsPage derives from it, so a page reply carries the same counters as
/// the snapshot summary alongside its list.
/// </summary>
class HudFriendsSummary
{
    public int Online { get; set; }
    public int Total { get; set; }
    public bool Refreshing { get; set; }
    public bool Stale { get; set; }
    public int ConnectedProviders { get; set; }
}

/// <summary>
/// Friends and Providers default to empty arrays, so an omitted list reads as no entries.
/// </summary>
sealed class HudFriendsPage : HudFriendsSummary
{
    public int Offset { get; set; }
    public int FilteredTotal { get; set; }
    public HudFriend[] Friends { get; set; } = [];
    public HudFriendsProvider[] Providers { get; set; } = [];
}

sealed class HudFriend
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string Provider { get; set; } = "";
    public string Presence { get; set; } = "unknown";
    public string? ProviderUserId { get; set; }
    public string? Activity { get; set; }
    public bool Stale { get; set; }
}

/// <summary>
/// Direction defaults to incoming, and EditedAt stays null unless the JSON supplies it.
/// </summary>
sealed class HudDiscordMessage
{
    public string Id { get; set; } = "";
    public string UserId { get; set; } = "";
    public string Content { get; set; } = "";
    public string Direction { get; set; } = "incoming";
    public long SentAt { get; set; }
    public long? EditedAt { get; set; }
    public bool UnsupportedContent { get; set; }
}
sealed class HudDiscordConversation
{
    public string UserId { get; set; } = "";
    public string Name { get; set; } = "";
    public string LastMessageId { get; set; } = "";
    public HudDiscordMessage? LastMessage { get; set; }
}
/// <summary>
/// With no data, this reads as an unavailable inbox with no conversations.
/// </summary>
sealed class HudDiscordInbox
{
    public string State { get; set; } = "unavailable";
    public string? Issue { get; set; }
    public HudDiscordConversation[] Conversations { get; set; } = [];
}
/// <summary>
/// With no data, this reads as an unavailable history with no messages.
/// </summary>
sealed class HudDiscordHistory
{
    public string State { get; set; } = "unavailable";
    public string? Issue { get; set; }
    public string UserId { get; set; } = "";
    public string Name { get; set; } = "";
    public HudDiscordMessage[] Messages { get; set; } = [];
}
sealed class HudDiscordSendResult
{
    public bool Ok { get; set; }
    public HudDiscordMessage? Message { get; set; }
    public string? Issue { get; set; }
}

/// <summary>
/// State defaults to not-connected and UpdatedAt stays null when absent.
/// </summary>
sealed class HudFriendsProvider
{
    public string Provider { get; set; } = "";
    public string State { get; set; } = "not-connected";
    public bool Stale { get; set; }
    public long? UpdatedAt { get; set; }
}

sealed class HudDesktop
{
    public bool ObsAvailable { get; set; }
    public bool PowerAvailable { get; set; }
    public bool PowerBusy { get; set; }
    public bool PowerFailed { get; set; }
}

sealed class HudHandheld
{
    public string Id { get; set; } = "";
    public string Family { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public HudHandheldTdp Tdp { get; set; } = new();
    public HudHandheldFan? Fan { get; set; }
}

/// <summary>
/// Defaults describe a device with no support: state unsupported, mode oem, and empty profile,
/// dependency, service and control lists.
/// </summary>
sealed class HudHandheldControl
{
    public string State { get; set; } = "unsupported";
    public string Mode { get; set; } = "oem";
    public string? ActiveProfileId { get; set; }
    public string? BusyAction { get; set; }
    public string? ErrorCode { get; set; }
    public HudHandheldPowerProfile[] Profiles { get; set; } = [];
    public HudHandheldDependency[] Dependencies { get; set; } = [];
    public HudHandheldOemService[] OemServices { get; set; } = [];
    public HudHandheldFeatureControl[] Controls { get; set; } = [];
    public HudAyaneoController? AyaneoController { get; set; }
}
/// <summary>
/// Defaults apply to any ring the JSON omits and to rings built on the client before sending them
/// through HudRequest.AyaneoRgb.
/// </summary>
sealed class HudAyaneoRgbRing
{
    public string Mode { get; set; } = "off";
    public string Color { get; set; } = "#38BDF8";
    public int Brightness { get; set; } = 50;
}
sealed class HudAyaneoControllerRgb
{
    /// <summary>
    /// Defaults to true when the property is absent.
    /// </summary>
    public bool Linked { get; set; } = true;
    public HudAyaneoRgbRing Left { get; set; } = new();
    public HudAyaneoRgbRing Right { get; set; } = new();
}
sealed class HudAyaneoControllerModule
{
    public bool Connected { get; set; }
    public int? ModuleId { get; set; }
    public string? Layout { get; set; }
}
/// <summary>
/// Both modules and the RGB block are initialised, so they can be dereferenced even when the
/// section omits them.
/// </summary>
sealed class HudAyaneoController
{
    public string State { get; set; } = "unavailable";
    public HudAyaneoControllerModule Left { get; set; } = new();
    public HudAyaneoControllerModule Right { get; set; } = new();
    public bool RgbAvailable { get; set; }
    public HudAyaneoControllerRgb Rgb { get; set; } = new();
    public string Power { get; set; } = "unknown";
    public bool ModuleEjectAvailable { get; set; }
    public string? AwaitingRemoval { get; set; }
}
sealed class HudAyaneoEjectConfirmation
{
    public string Side { get; set; } = "both";
    public string Token { get; set; } = "";
    public long ExpiresAt { get; set; }
}

/// <summary>
/// One adjustable setting described by the other side. Min, Max and Step are nullable and Options
/// may be empty, so a range or a set of choices is present only when sent.
/// </summary>
sealed class HudHandheldFeatureControl
{
    public string Id { get; set; } = "";
    public string Category { get; set; } = "";
    public string Kind { get; set; } = "";
    public string Availability { get; set; } = "unavailable";
    /// <summary>
    /// Kept as raw JSON because the value's type differs between controls. Check ValueKind before
    /// converting; null means no value was sent.
    /// </summary>
    public JsonElement? Value { get; set; }
    public double? Min { get; set; }
    public double? Max { get; set; }
    public double? Step { get; set; }
    public HudHandheldControlOption[] Options { get; set; } = [];
    public string? UnavailableReason { get; set; }
    public bool? RequiresOrbitMode { get; set; }
}

sealed class HudHandheldControlOption
{
    public string Id { get; set; } = "";
}

sealed class HudHandheldPowerProfile
{
    public string Id { get; set; } = "";
    public double Watts { get; set; }
    public int OemMode { get; set; }
}

sealed class HudHandheldDependency
{
    public string Id { get; set; } = "";
    public bool Required { get; set; }
    public string State { get; set; } = "unavailable";
    public string? Version { get; set; }
    public bool? RuntimeReady { get; set; }
}

sealed class HudHandheldOemService
{
    public string Name { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public bool Installed { get; set; }
    public bool Running { get; set; }
    public string? StartMode { get; set; }
    public bool ManagedByOrbit { get; set; }
}

/// <summary>
/// NominalWatts and Backends default to empty arrays, and MinWatts and MaxWatts read 0 when absent.
/// </summary>
sealed class HudHandheldTdp
{
    public double[] NominalWatts { get; set; } = [];
    public double MinWatts { get; set; }
    public double MaxWatts { get; set; }
    public string[] Backends { get; set; } = [];
}

/// <summary>
/// Backend defaults to an empty string and Curves to 0 when absent.
/// </summary>
sealed class HudHandheldFan
{
    public int Curves { get; set; }
    public string Backend { get; set; } = "";
}

/// <summary>
/// Phase defaults to idle; the game fields and timestamps are null when no session is reported.
/// </summary>
sealed class HudSession
{
    public string Phase { get; set; } = "idle";
    public string? GameId { get; set; }
    public string? GameName { get; set; }
    public string? Provider { get; set; }
    public long? StartedAt { get; set; }
    public long? DetectedAt { get; set; }
}

sealed class HudSpotify
{
    public double Volume { get; set; }
}

sealed class HudAudio
{
    public bool Available { get; set; }
    public double Volume { get; set; }
    public bool Muted { get; set; }
}

sealed class HudDisplay
{
    public bool Available { get; set; }
    /// <summary>
    /// Declared non-nullable but initialised with null!, so it stays null when the JSON omits it.
    /// </summary>
    public HudDisplayMode Current { get; set; } = null!;
    public HudDisplayMode[] Modes { get; set; } = [];
    public HudDisplayPending? Pending { get; set; }
}

sealed class HudDisplayMode
{
    public string Id { get; set; } = "";
    public int Width { get; set; }
    public int Height { get; set; }
    public int RefreshRate { get; set; }
}

/// <summary>
/// Shared by HudDisplay.Pending and HudMonitorLayout.Pending.
/// </summary>
sealed class HudDisplayPending
{
    public string Id { get; set; } = "";
    public long ExpiresAt { get; set; }
}

sealed class HudMonitorLayout
{
    public bool Available { get; set; }
    public bool CanRestore { get; set; }
    public HudDisplayPending? Pending { get; set; }
    public HudMonitor[] Monitors { get; set; } = [];
}

/// <summary>
/// Width and Height are nullable, so a monitor may arrive without a size.
/// </summary>
sealed class HudMonitor
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public bool Active { get; set; }
    public bool Primary { get; set; }
    public int? Width { get; set; }
    public int? Height { get; set; }
}

/// <summary>
/// State defaults to unavailable and Achievements to empty; Reason is null unless supplied.
/// </summary>
sealed class HudAchievementPage
{
    public string? Reason { get; set; }
    public int Total { get; set; }
    public int Unlocked { get; set; }
    public int FilteredTotal { get; set; }
    public int Offset { get; set; }
    public string State { get; set; } = "unavailable";
    public long FetchedAt { get; set; }
    public string GameId { get; set; } = "";
    public HudAchievement[] Achievements { get; set; } = [];
}

/// <summary>
/// Hidden, Progress and UnlockedAt are nullable, so an achievement can leave them null rather than
/// zero or false.
/// </summary>
sealed class HudAchievement
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string? Description { get; set; }
    public bool Unlocked { get; set; }
    public bool? Hidden { get; set; }
    public double? Progress { get; set; }
    public long? UnlockedAt { get; set; }
}
