/*
 * Runs the example as its own process through scripted commands against the standard catalogue,
 * with videos already in the cache, and checks the snapshots printed by each `show`. Every `show`
 * in a script yields one Shown, in order, so app.Shows indexes follow the count of show commands.
 */
using Xunit;

/// <summary>Playing a cached video and its playback menu.</summary>
public class VideoTests
{
    [Fact]
    public void PlayingACachedVideoLoadsItsSceneUntilItEnds()
    {
        using var world = new World();
        world.Standard();
        // cache: true writes into the cache folder, so PlayDownload needs no download;
        // World.Video(10) gives a 10 s mvhd duration.
        world.Write("Tours/City/Harbour.mp4", World.Video(10), cache: true);
        world.Write("Tours/City/Bay360.mp4", World.Video(10), cache: true);
        // Tile1 in City is Bay360, whose name ends in 360, and Tile0 is Harbour; waiting 11 s
        // outlasts the 10 s video.
        App app = world.Run("wait 3;click Sub0;click Tile1;click PlayDownload;wait 1.5;show;key Escape;wait 2;click Tile0;click PlayDownload;wait 1.5;show;wait 11;show");
        Shown sphere = app.Shows[0], flat = app.Shows[1], ended = app.Shows[2];

        Assert.Equal("360Video", sphere.Scene);
        Assert.Contains("player=PLAYING", sphere["_SceneController"]);
        Assert.Contains("/10.0s", sphere["_SceneController"]);
        Assert.Contains("scale=(-15, -15, -15)", sphere["Screen"]);
        Assert.Equal("2DVideo", flat.Scene);
        Assert.Contains("scale=(16, 9, 1)", flat["Screen"]);
        Assert.Equal("Main", ended.Scene);
    }

    [Fact]
    public void PlaybackMenuControlsThePlayer()
    {
        using var world = new World();
        world.Standard();
        world.Write("Tours/City/Bay360.mp4", World.Video(10), cache: true);
        // PlayPause is absent after the look until Open is clicked.
        App app = world.Run("wait 3;click Sub0;click Tile1;click PlayDownload;wait 1.5;show;look -35 0;wait 0.1;show;"
            + "click Open;click PlayPause;click Audio;wait 0.6;show;click Restart;wait 1;show;click End;wait 1.5;show");
        Shown ahead = app.Shows[0], up = app.Shows[1], paused = app.Shows[2], restarted = app.Shows[3], main = app.Shows[4];

        Assert.Null(ahead["MenuCanvas"]);
        Assert.NotNull(up["Open"]);
        Assert.Null(up["PlayPause"]);
        Assert.Matches("player=PAUSED .* volume=0", paused["_SceneController"]);
        Assert.Contains("sprite=play", paused.After("PlayPause", "Icon"));
        Assert.Contains("sprite=mute", paused.After("Audio", "Icon"));
        // The 0.9 to 1.1 range tolerates frame timing after Restart and one second of waiting.
        Assert.Matches("player=PLAYING (0.9|1.0|1.1)/10.0s", restarted["_SceneController"]);
        Assert.Matches("text=\"00:0[01] / 00:10\"", restarted["Time"]);
        // Shown.X parses the first coordinate from each line's "at (x," text.
        Assert.True(restarted.X("Marker") > restarted.X("Timeline"));
        Assert.Equal("Main", main.Scene);
    }
}
