/*
 * Drives the app with command scripts and checks the action menu of a video. Downloading shows
 * progress and caches the whole file, and Close or Delete during a download removes the partial
 * file. A failed download leaves no file and resets the menu, Delete asks first, and the loop
 * setting is shared with the player. Each test reads its Shows in the order of its script's show
 * commands.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Download, close, delete and the loop setting in the action menu.</summary>
public class ActionTests
{
    [Fact]
    public void DownloadingFillsTheIndicatorAndCachesTheVideoInRangeSegments()
    {
        using var world = new World();
        world.Standard();
        world.Huge("Bay360.mp4");
        // 25 << 20 is 26,214,400 bytes whose values cycle from 0 to 250; since 251 is prime, the
        // cycle never lines up with power-of-two offsets, so a piece written at the wrong place
        // changes the bytes.
        byte[] video = Enumerable.Range(0, 25 << 20).Select(i => (byte)(i % 251)).ToArray();
        world.Write("Harbour.mp4", video);
        // Tile1 under Sub0 is Bay360, whose download is seen under way at the first show; Close
        // abandons it, and Harbour on Tile0 is then started by gazing at PlayDownload instead of
        // clicking, with four seconds to finish.
        App app = world.Run("wait 3;click Sub0;click Tile1;click PlayDownload;wait 0.3;show;click Close;click Tile0;gaze PlayDownload;wait 4;show");
        Shown during = app.Shows[0], done = app.Shows[1];

        Assert.Contains("text=\"Downloading\"", during["Status"]);
        Assert.Contains("fill=0.", during["LoadIndicator"]);
        // A byte-for-byte match means every ranged piece landed at its own offset and none was
        // lost or repeated.
        Assert.Equal(video, File.ReadAllBytes(Path.Combine(world.Cache, "Tours/City/Harbour.mp4")));
        Assert.Contains("text=\"Ready\"", done["Status"]);
        Assert.Contains("sprite=play", done.After("PlayDownload", "Icon"));
    }

    [Fact]
    public void ClosingOrDeletingDuringADownloadCancelsItAndRemovesThePartialFile()
    {
        using var world = new World();
        world.Standard();
        world.Huge("Harbour.mp4");
        string partial = Path.Combine(world.Cache, "Tours/City/Harbour.mp4");
        App app = world.Start();
        app.Send("wait 3;click Sub0;click Tile0;click PlayDownload");
        // Waiting until the partial file exists makes sure writing has begun, so the later absence
        // check proves removal rather than a download that never started.
        World.Until(() => File.Exists(partial));
        app.Send("click Close;wait 0.5;show");
        World.Until(() => app.Output.Contains("scene Main"));
        Assert.False(File.Exists(partial));

        app.Send("click Tile0;click PlayDownload");
        World.Until(() => File.Exists(partial));
        app.Send("click Delete;click DeleteYes;wait 0.5;show");
        app.Finish();
        Assert.False(File.Exists(partial));
        Assert.Null(app.Shows[0]["ActionMenu"]);
        Assert.Contains("text=\"\"", app.Shows[1]["Status"]);
        Assert.Contains("sprite=download", app.Shows[1].After("PlayDownload", "Icon"));
    }

    [Fact]
    public void AFailedDownloadEndsWithoutAFileAndFreesTheMenu()
    {
        using var world = new World();
        world.Standard();
        world.Huge("Harbour.mp4");
        string partial = Path.Combine(world.Cache, "Tours/City/Harbour.mp4");
        App app = world.Start();
        // The first download, from Sub1's first tile, is expected to end before any file is
        // written; Harbour on Sub0 is then started.
        app.Send("wait 3;click Sub1;click Tile0;click PlayDownload;wait 0.5;show;click Sub0;click Tile0;click PlayDownload");
        World.Until(() => File.Exists(partial));
        // Removing the served file once writing has begun makes the remaining requests fail
        // partway through.
        File.Delete(Path.Combine(world.Served, "Harbour.mp4"));
        app.Send("wait 2;show");
        app.Finish();
        Shown headFailed = app.Shows[0], segmentFailed = app.Shows[1];

        Assert.Contains("text=\"\"", headFailed["Status"]);
        Assert.False(File.Exists(partial));
        Assert.Contains("text=\"\"", segmentFailed["Status"]);
        Assert.Contains("sprite=download", segmentFailed.After("PlayDownload", "Icon"));
    }

    [Fact]
    public void DeletingACachedVideoAsksFirst()
    {
        using var world = new World();
        world.Standard();
        string video = world.Write("Tours/City/Harbour.mp4", World.Video(10), cache: true);
        App app = world.Run("wait 3;click Sub0;click Tile0;gaze Delete;wait 2.1;show;click DeleteNo;show;click Delete;gaze DeleteYes;wait 2.1;show");
        Shown asked = app.Shows[0], kept = app.Shows[1], deleted = app.Shows[2];

        Assert.Contains("played=OpenConfirmation", asked["DeleteConfirm"]);
        Assert.Null(kept["DeleteConfirm"]);
        Assert.Contains("collider=on", kept["Delete"]);
        Assert.False(File.Exists(video));
        Assert.Null(deleted["DeleteConfirm"]);
        Assert.Contains("text=\"\"", deleted["Status"]);
        Assert.Contains("collider=off", deleted["Delete"]);
    }

    [Fact]
    public void LoopSettingTogglesInBothMenusAndIsKept()
    {
        using var world = new World();
        world.Standard();
        world.Write("Tours/City/Harbour.mp4", World.Video(10), cache: true);
        App app = world.Run("wait 3;click Sub0;click Tile0;gaze Loop;wait 2.1;show;click PlayDownload;wait 1.5;show;click VideoLoop;show;click End;wait 2;click Tile0;show");
        Shown on = app.Shows[0], playing = app.Shows[1], off = app.Shows[2], kept = app.Shows[3];

        Assert.Contains("text=\"Loop Video On\"", on["Status"]);
        Assert.Contains("image (1, 1, 1, 1)", on.After("Loop", "Icon"));
        Assert.Contains("loop=True", playing["_SceneController"]);
        Assert.Contains("loop=False", off["_SceneController"]);
        // A white icon tint marks looping on and this grey one off, in the player's VideoLoop as
        // in the menu's Loop.
        Assert.Contains("image (0.5, 0.5, 0.5, 1)", off.After("VideoLoop", "Icon"));
        Assert.Equal("Main", kept.Scene);
        Assert.Contains("image (0.5, 0.5, 0.5, 1)", kept.After("Loop", "Icon"));
    }
}
