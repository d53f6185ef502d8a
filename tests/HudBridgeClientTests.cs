/*
 * Tests HudBridgeClient against an in-process RunningLauncher. Each test instance gets its own
 * temporary folder, which Dispose deletes afterwards. The tests cover error replies, the timeout
 * with no launcher, a launcher restart, the request size limit, two clients sharing a folder,
 * batch order, and the mapping of artwork names.
 */
using System.Diagnostics;
using OrbitHud.Services;

namespace OrbitHud.Tests;

public sealed class HudBridgeClientTests : IDisposable
{
    /// <summary>
    /// The Guid gives every test instance a folder of its own, so request and response files from
    /// other tests or earlier runs are never read.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "orbit-bridge-" + Guid.NewGuid());

    public void Dispose()
    {
        // The check lets Dispose pass quietly when a test ended without the folder existing.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    [Fact]
    public async Task FailedReplyThrowsItsError()
    {
        await using var launcher = new RunningLauncher(folder);
        // The launcher replies "unsupported" with ok false to any command other than snapshot or
        // hide. The test expects the client to raise that error text as the exception message.
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => new HudBridgeClient(folder).SendAsync(new HudRequest { Command = "power" }));
        Assert.Equal("unsupported", error.Message);
    }

    [Fact]
    public async Task NoLauncherTimesOutAfterFiveSeconds()
    {
        // No launcher runs, so no response ever appears. The client is expected to give up with an
        // IOException after at least five seconds, and the upper bound of eight leaves room for
        // slow machines.
        var client = new HudBridgeClient(folder);
        var clock = Stopwatch.StartNew();
        await Assert.ThrowsAsync<IOException>(() => client.SendAsync(new HudRequest()));
        Assert.InRange(clock.Elapsed, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(8));
        Assert.False(client.Connected);
    }

    [Fact]
    public async Task RestartedLauncherIsRetriedOnceUnderItsNewServerId()
    {
        var client = new HudBridgeClient(folder);
        // The first launcher teaches the client its server id and then stops. The restarted one
        // has a new Guid, so it rejects the next request as stale-server. The client is expected
        // to send it once more, which makes the restarted launcher log the hide twice.
        await using (new RunningLauncher(folder)) await client.SendAsync(new HudRequest());
        await using var restarted = new RunningLauncher(folder);
        var response = await client.SendAsync(new HudRequest { Command = "hide" });
        Assert.True(response.Ok);
        Assert.Equal(restarted.StandIn.ServerId, response.ServerId);
        Assert.Equal(["hide preset=off", "hide preset=off"], restarted.Lines[^2..]);
    }

    [Fact]
    public async Task RequestOver16KiBOfUtf8ThrowsBeforeAnythingIsWritten()
    {
        // 'é' takes two bytes in UTF-8, so 9000 characters come to 18000 bytes, which is over the
        // 16384-byte limit even though the string has only 9000 characters.
        var request = new HudRequest { Command = "discord-send", DiscordContent = new string('é', 9000) };
        await Assert.ThrowsAsync<IOException>(() => new HudBridgeClient(folder).SendAsync(request));
        Assert.Empty(Directory.GetFiles(folder));
    }

    [Fact]
    public async Task ClientsSharingAFolderEachGetTheirOwnReply()
    {
        await using var launcher = new RunningLauncher(folder);
        // Two separate clients in one folder must get distinct client ids, and each reply must
        // echo the client id and request id of its own request.
        HudRequest first = new(), second = new();
        var firstReply = await new HudBridgeClient(folder).SendAsync(first);
        var secondReply = await new HudBridgeClient(folder).SendAsync(second);
        Assert.NotEqual(first.ClientId, second.ClientId);
        Assert.Equal((first.ClientId, first.RequestId), (firstReply.ClientId, firstReply.RequestId));
        Assert.Equal((second.ClientId, second.RequestId), (secondReply.ClientId, secondReply.RequestId));
        Assert.Equal("Demo Quest", secondReply.Snapshot!.Session.GameName);
    }

    [Fact]
    public async Task BatchReachesTheLauncherInOrder()
    {
        await using var launcher = new RunningLauncher(folder);
        // Requests without a preset are logged as preset=off, so the log shows both the order and
        // each request's own preset.
        await new HudBridgeClient(folder).SendBatchAsync([new() { Command = "hide" }, new() { Command = "snapshot" }, new() { Command = "hide", PerformancePreset = "lite" }]);
        Assert.Equal(["hide preset=off", "snapshot preset=off", "hide preset=lite"], launcher.Lines);
    }

    /// <summary>
    /// Only the lowercase-hex .jpg name maps to a local app data URI. Uppercase hex, a .png
    /// extension, a parent-directory prefix and null all give null.
    /// </summary>
    [Theory]
    [InlineData("artwork-0123456789abcdef0123.jpg", "ms-appdata:///local/OrbitBridge/v1/artwork-0123456789abcdef0123.jpg")]
    [InlineData("artwork-0123456789ABCDEF0123.jpg", null)]
    [InlineData("artwork-0123456789abcdef0123.png", null)]
    [InlineData("../artwork-0123456789abcdef0123.jpg", null)]
    [InlineData(null, null)]
    public void OnlyWellFormedArtworkNamesMapToLocalAppData(string? name, string? uri) =>
        Assert.Equal(uri, HudBridgeClient.ArtworkUri(name)?.ToString());
}
