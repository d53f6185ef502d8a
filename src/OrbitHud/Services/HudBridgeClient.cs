/*
 * Exchanges JSON request and response files with another process through a shared folder. Each
 * request goes into a temporary file and is then swapped into request.json. After that,
 * response.json is read repeatedly until a reply echoing this client's and this request's
 * identifiers appears or a per-command deadline passes. A single semaphore keeps one-off commands,
 * batches and the background snapshot poll from overlapping. Views switch polling on and off
 * through a reference count. The latest snapshot and server identity are shared state, and Changed
 * is raised on every accepted reply and on failures.
 */
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace OrbitHud.Services;

sealed class HudBridgeClient(string folder)
{
    /// <summary>
    /// Properties use camel-case names and are read case-insensitively, and unset nullable request
    /// fields are left out of request.json.
    /// </summary>
    static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };
    string folder = folder;
    /// <summary>
    /// Count 1 means one exchange at a time, because all exchanges share the same two file names.
    /// </summary>
    readonly SemaphoreSlim gate = new(1, 1);
    /// <summary>
    /// Fixed for the instance, so replies addressed to another client using the same folder are
    /// ignored.
    /// </summary>
    readonly string clientId = Guid.NewGuid().ToString();
    CancellationTokenSource? polling;
    /// <summary>
    /// Taken from every accepted reply and sent back with each request; null until the first one.
    /// </summary>
    string? serverId;
    int activeViews;
    /// <summary>
    /// Environment.TickCount64 of the last accepted reply, read by Connected.
    /// </summary>
    long lastSeenTick;
    internal event Action? Changed;

    /// <summary>
    /// Adds one for true and removes one for false, never going below zero. Calling with true,
    /// true, false leaves the count at 1 and polling running; one more false cancels polling and
    /// sends a hide command that is not awaited.
    /// </summary>
    internal void SetActive(bool active)
    {
        activeViews = Math.Max(0, activeViews + (active ? 1 : -1));
        if (activeViews > 0 && polling is null)
        {
            polling = new CancellationTokenSource();
            _ = PollAsync(polling.Token);
        }
        else if (activeViews == 0 && polling is not null)
        {
            polling.Cancel();
            polling.Dispose();
            polling = null;
            // This still waits on the gate, so it runs after any exchange already in progress;
            // HideAsync swallows its failures.
            _ = HideAsync();
        }
    }
    async Task HideAsync()
    {
        try { await SendAsync(new HudRequest { Command = "hide" }, default); }
        catch { }
    }
    /// <summary>
    /// Sends a snapshot request every 750 ms. Other failures raise Changed so views can re-read
    /// Connected, and cancellation from SetActive ends the loop quietly, even during the delay.
    /// </summary>
    async Task PollAsync(CancellationToken token)
    {
        try
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await SendAsync(new HudRequest { Command = "snapshot", PerformancePreset = PerformancePreset }, token);
                }
                catch (OperationCanceledException) { throw; }
                catch { Changed?.Invoke(); }
                await Task.Delay(750, token);
            }
        }
        catch (OperationCanceledException) { }
    }
    internal async Task<HudResponse> SendAsync(HudRequest request, CancellationToken token = default)
    {
        await gate.WaitAsync(token);
        try { return await SendCoreAsync(request, token); }
        finally { gate.Release(); }
    }
    /// <summary>
    /// Holds the gate across the whole batch so no poll slips between requests; the first failure
    /// stops the remaining requests and propagates.
    /// </summary>
    internal async Task SendBatchAsync(IEnumerable<HudRequest> requests, CancellationToken token = default)
    {
        await gate.WaitAsync(token);
        try { foreach (var request in requests) await SendCoreAsync(request, token); }
        finally { gate.Release(); }
    }
    /// <summary>
    /// Makes at most two attempts, each with freshly stamped identifiers and its own wait for a
    /// matching reply.
    /// </summary>
    async Task<HudResponse> SendCoreAsync(HudRequest request, CancellationToken token)
    {
        request.PerformancePreset ??= PerformancePreset;
        Directory.CreateDirectory(folder);
        using SemaphoreSlim changed = new(0, 1);
        // The watcher only shortens waits; if it is null, the loop below falls back to checking
        // every 100 ms.
        using var watcher = WatchResponses(changed);
        for (var attempt = 0; attempt < 2; attempt++)
        {
            token.ThrowIfCancellationRequested();
            request.Protocol = 1; request.ClientId = clientId; request.ServerId = serverId;
            // A new RequestId per attempt means a late reply to the first attempt cannot satisfy
            // the second.
            request.RequestId = Guid.NewGuid().ToString(); request.IssuedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var temporary = Path.Combine(folder, "request.tmp");
            var payload = JsonSerializer.Serialize(request, Json);
            // The limit is 16 KiB of UTF-8 bytes, not characters.
            if (Encoding.UTF8.GetByteCount(payload) > 16 * 1024) throw new IOException("HUD request too large");
            await File.WriteAllTextAsync(temporary, payload, token);
            token.ThrowIfCancellationRequested();
            // Writing elsewhere first and then renaming keeps the other side from reading a
            // half-written request.json.
            await PublishAsync(temporary, Path.Combine(folder, "request.json"), token);
            // Seconds to wait. A handheld-control command with ControlId fan-profile gets 360
            // because that arm precedes the general handheld-control arm (12). An unlisted command
            // gets 5.
            var timeout = request.Command switch
            {
                "display-preview" or "monitor-preview" or "monitor-restore" => 9,
                "game-picture-capture" => 10,
                "handheld-activate" => 360,
                "handheld-control" when request.ControlId == "fan-profile" => 360,
                "handheld-ayaneo-eject-confirm" => 360,
                "handheld-profile" or "game-frame-limit" or "handheld-control" => 12,
                "handheld-ayaneo-rgb" => 12,
                _ => 5
            };
            // TickCount64 is monotonic, so clock changes do not move the deadline; 12 seconds
            // gives 12000 ms.
            var deadline = Environment.TickCount64 + timeout * 1000L;
            while (Environment.TickCount64 < deadline)
            {
                // A missing, locked, half-written or oversized response.json raises IOException or
                // JsonException, which is swallowed so waiting continues until the deadline.
                try
                {
                    var responsePath = Path.Combine(folder, "response.json");
                    // Sharing ReadWrite and Delete lets the writer replace the file while it is
                    // open here.
                    using var stream = new FileStream(responsePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, 4096, FileOptions.Asynchronous);
                    if (stream.Length > 256 * 1024) throw new IOException("HUD response too large");
                    using var reader = new StreamReader(stream);
                    var text = await reader.ReadToEndAsync();
                    if (text.Length > 256 * 1024) throw new IOException("HUD response too large");
                    var document = JsonSerializer.Deserialize<HudResponse>(text, Json);
                    // Anything failing these checks is treated as a leftover, e.g. a reply
                    // produced 12000 ms ago or one echoing an older RequestId.
                    var current = document is not null && document.Protocol == 1 &&
                        document.ClientId == clientId && document.RequestId == request.RequestId &&
                        Guid.TryParse(document.ServerId, out _) &&
                        Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - document.ProducedAt) < 10000;
                    if (current)
                    {
                        // Server identity and Snapshot are adopted before the Ok check, so failed
                        // replies update them too.
                        serverId = document!.ServerId;
                        lastSeenTick = Environment.TickCount64;
                        if (document.Snapshot is not null) Snapshot = document.Snapshot;
                        Changed?.Invoke();
                        token.ThrowIfCancellationRequested();
                        // Leaves the wait early so the retry check below can resend.
                        if (!document.Ok && document.Error == "stale-server" && attempt == 0) break;
                        if (!document.Ok) throw new InvalidOperationException(document.Error ?? "unavailable");
                        return document;
                    }
                }
                catch (IOException) { }
                catch (JsonException) { }
                await changed.WaitAsync(100);
            }
            // Only the first attempt can retry, and only when the stored server identity now
            // differs from the one sent, as after a stale-server reply from a new server.
            if (attempt == 0 && request.ServerId != serverId) continue;
            Changed?.Invoke();
            throw new IOException("ORBIT did not respond");
        }
        throw new IOException("ORBIT did not respond");
    }
    /// <summary>
    /// Tries up to 20 times, 25 ms apart. It uses Replace when the destination exists and Move
    /// otherwise, and rethrows the last failure.
    /// </summary>
    static async Task PublishAsync(string temporary, string destination, CancellationToken token)
    {
        Exception? last = null;
        for (var attempt = 0; attempt < 20; attempt++)
        {
            token.ThrowIfCancellationRequested();
            try
            {
                if (File.Exists(destination)) File.Replace(temporary, destination, null, true);
                else File.Move(temporary, destination);
                return;
            }
            catch (IOException exception) { last = exception; }
            catch (UnauthorizedAccessException exception) { last = exception; }
            await Task.Delay(25, token);
        }
        throw last ?? new IOException("HUD request could not be published");
    }
    /// <summary>
    /// Several events before the next wait collapse into one pending signal because the semaphore's
    /// maximum is 1. Signals arriving after SendCoreAsync disposes the semaphore are ignored.
    /// Returns null when a watcher cannot be created.
    /// </summary>
    FileSystemWatcher? WatchResponses(SemaphoreSlim changed)
    {
        FileSystemWatcher? watcher = null;
        try
        {
            watcher = new FileSystemWatcher(folder, "response.json")
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite
            };
            void Signal(object sender, FileSystemEventArgs args)
            {
                try { changed.Release(); }
                catch (SemaphoreFullException) { } catch (ObjectDisposedException) { }
            }
            watcher.Created += Signal;
            watcher.Changed += Signal;
            // Adapts the shared handler to the rename event's delegate type.
            watcher.Renamed += (sender, args) => Signal(sender, args);
            watcher.EnableRaisingEvents = true;
            return watcher;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or PlatformNotSupportedException)
        {
            watcher?.Dispose();
            return null;
        }
    }
    /// <summary>
    /// Last non-null snapshot from any accepted reply; never cleared.
    /// </summary>
    internal HudSnapshot? Snapshot { get; private set; }
    internal string PerformancePreset { get; set; } = "off";
    /// <summary>
    /// True only after a snapshot has arrived and a reply was accepted within the last 15000 ms.
    /// </summary>
    internal bool Connected => Snapshot is not null && Environment.TickCount64 - lastSeenTick < 15000;
    /// <summary>
    /// Only names made of artwork-, exactly 20 lowercase hex digits and .jpg produce a URI; null
    /// and every other string give null.
    /// </summary>
    internal static Uri? ArtworkUri(string? name) => name is not null && System.Text.RegularExpressions.Regex.IsMatch(name, "^artwork-[a-f0-9]{20}\\.jpg$")
        ? new Uri("ms-appdata:///local/OrbitBridge/v1/" + name) : null;
}
