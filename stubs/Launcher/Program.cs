// Stand-in for the game launcher's side of the HUD bridge, which can't run here. It answers the
// widget's requests in FOLDER with a snapshot built from its arguments, and prints each request.
using System.Text.Json;
using System.Text.Json.Nodes;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: dotnet run --project stubs/Launcher -- FOLDER [language] [theme] [game]");
    return 2;
}
using var stop = new CancellationTokenSource();
Console.CancelKeyPress += (_, press) => { press.Cancel = true; stop.Cancel(); };
var launcher = new LauncherStandIn(args[0], args.ElementAtOrDefault(1) ?? "en", args.ElementAtOrDefault(2) ?? "midnight", args.ElementAtOrDefault(3), Console.Out);
Console.WriteLine($"launcher stand-in {launcher.ServerId} watching {Path.GetFullPath(args[0])}");
await launcher.RunAsync(stop.Token);
return 0;

/// <summary>
/// Watches FOLDER/request.json and answers each new request id once through FOLDER/response.json,
/// under a server id of its own.
/// </summary>
public sealed class LauncherStandIn(string folder, string language, string theme, string? game, TextWriter log)
{
    public string ServerId { get; } = Guid.NewGuid().ToString();
    private readonly long startedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    public async Task RunAsync(CancellationToken token)
    {
        Directory.CreateDirectory(folder);
        string? answered = null;
        while (!token.IsCancellationRequested)
        {
            if (Read() is { } request && (string?)request["requestId"] != answered)
            {
                answered = (string?)request["requestId"];
                Answer(request);
            }
            try { await Task.Delay(20, token); }
            catch (OperationCanceledException) { }
        }
    }

    private JsonNode? Read()
    {
        try { return JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "request.json"))); }
        catch (Exception exception) when (exception is IOException or JsonException) { return null; }
    }

    private void Answer(JsonNode request)
    {
        var command = (string?)request["command"];
        var server = (string?)request["serverId"];
        log.WriteLine($"{command} preset={(string?)request["performancePreset"]}");
        var error = server is not null && server != ServerId ? "stale-server"
            : command is "snapshot" or "hide" ? null : "unsupported";
        var reply = new JsonObject
        {
            ["protocol"] = 1,
            ["clientId"] = (string?)request["clientId"],
            ["requestId"] = (string?)request["requestId"],
            ["serverId"] = ServerId,
            ["producedAt"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            ["ok"] = error is null,
            ["error"] = error,
        };
        if (error is null && command == "snapshot")
            reply["snapshot"] = new JsonObject
            {
                ["language"] = language,
                ["theme"] = theme,
                ["session"] = game is null ? new JsonObject { ["phase"] = "idle" }
                    : new JsonObject { ["phase"] = "playing", ["gameName"] = game, ["startedAt"] = startedAt },
            };
        // Written aside and moved in, so the widget never reads a half-written reply.
        var temporary = Path.Combine(folder, "response.tmp");
        File.WriteAllText(temporary, reply.ToJsonString());
        File.Move(temporary, Path.Combine(folder, "response.json"), true);
    }
}
