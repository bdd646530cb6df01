/*
 * Checks app-wide behaviour: cache clearing, the offline warning, fades, gaze and trigger
 * selection, platform parts, drag-to-turn, the FPS counter and recentring. Most tests run scripts
 * through World and read the recorded Shows. TriggerPressReachesTheGazedItem instead registers its
 * own scene in SceneManager.sceneBuilders and steps Engine frames itself, so it shares the static
 * engine state.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;
using Xunit;

/// <summary>Cache clearing, the offline warning, fades, gaze, platforms, dragging and the VR utilities.</summary>
public class AppTests
{
    [Fact]
    public void ClearingTheCacheFetchesTheCatalogueAgain()
    {
        using var world = new World();
        world.Standard();
        string video = world.Write("Tours/City/Harbour.mp4", "v", cache: true);
        // ClearNo is clicked first to check that the dialog closes without clearing; the second
        // attempt gazes at both buttons, and one more second lets the catalogue be fetched again.
        App app = world.Run("wait 3;click ClearCache;show;click ClearNo;show;gaze ClearCache;wait 2.1;gaze ClearYes;wait 2.1;wait 1;show");

        Assert.Contains("played=OpenCacheClear", app.Shows[0]["ClearConfirm"]);
        Assert.Null(app.Shows[1]["ClearConfirm"]);
        Assert.False(File.Exists(video));
        Assert.True(File.Exists(Path.Combine(world.Cache, "PortfolioData.txt")));
        Assert.NotNull(app.Shows[2]["buttonTours"]);
    }

    [Fact]
    public void OfflineWarningShowsForFiveSecondsOnceARun()
    {
        using var world = new World();
        world.Write("PortfolioData.txt", world.Catalogue(1, 1, "Tours:City/Harbour@1"), cache: true);
        // Shows at 0.5 s and 5.5 s bracket the five-second warning; the third, after CardboardNo,
        // checks that it does not return in the same run.
        App offline = world.Run("wait 0.5;show;wait 5;show;click CardboardNo;wait 0.5;show", "--offline");
        App online = world.Run("wait 0.5;show");

        Assert.Contains("No internet connection", offline.Shows[0]["ConnectionWarning"]);
        Assert.NotNull(offline.Shows[0]["buttonTours"]);
        Assert.Null(offline.Shows[1]["ConnectionWarning"]);
        Assert.Null(offline.Shows[2]["ConnectionWarning"]);
        Assert.Null(online.Shows[0]["ConnectionWarning"]);
    }

    /// <summary>
    /// Reads the alpha of the fade's black _Color, so "_Color=(0, 0, 0, 0.45)" gives 0.45.
    /// </summary>
    static float Fade(Shown shown) => float.Parse(Regex.Match(shown["Fade"], @"_Color=\(0, 0, 0, ([\d.]+)\)").Groups[1].Value);

    [Fact]
    public void FadesInAtEachStartAndOutBeforeEachSceneChange()
    {
        using var world = new World();
        world.Standard();
        world.Write("Tours/City/Harbour.mp4", World.Video(10), cache: true);
        // Shows at 0.3 s, 1.8 s and 3.3 s expect the fade-in fully black, then partway, then gone;
        // after PlayDownload, shows at 0.5 s and 1.1 s catch the fade-out partway and the 2DVideo
        // scene starting black again.
        App app = world.Run("wait 0.3;show;wait 1.5;show;wait 1.5;show;click Sub0;click Tile0;click PlayDownload;wait 0.5;show;wait 0.6;show");

        Assert.Equal(1, Fade(app.Shows[0]));
        Assert.InRange(Fade(app.Shows[1]), 0.1f, 0.9f);
        Assert.Null(app.Shows[2]["Fade"]);
        Assert.InRange(Fade(app.Shows[3]), 0.3f, 0.7f);
        Assert.Equal("2DVideo", app.Shows[4].Scene);
        Assert.Equal(1, Fade(app.Shows[4]));
    }

    [Fact]
    public void GazeFillsTheRadialThenSelectsTheItemUnderTheReticle()
    {
        using var world = new World();
        world.Standard();
        App app = world.Run("wait 3;gaze buttonEvents;wait 1;show;wait 1.5;show;look 0 180;wait 0.1;show");
        Shown filling = app.Shows[0], chosen = app.Shows[1], away = app.Shows[2];

        Assert.Matches("fill=0.(4|5)", filling["Radial"]);
        // After 1 s of gaze the reticle already sits on buttonEvents while the underline still
        // marks Tours; 1.5 s later the underline has moved.
        Assert.Equal(filling.X("buttonEvents"), filling.X("Reticle"), 2);
        Assert.Equal(filling.X("buttonTours"), filling.X("Underline"), 2);
        Assert.Equal(chosen.X("buttonEvents"), chosen.X("Underline"), 2);
        // Turning to yaw 180, where nothing is hit, leaves the reticle at (0, 0, -5).
        Assert.EndsWith("at (0, 0, -5)", away["Reticle"]);
    }

    [Fact]
    public void TriggerPressReachesTheGazedItem()
    {
        // A scene with only a camera rig and one gazeable box 10 units ahead; LoadScene only
        // records the name, so frames must run before the target exists.
        SceneManager.sceneBuilders["Press"] = () =>
        {
            Program.BuildCamera(new GameObject("Rig").transform);
            new GameObject("Target", typeof(BoxCollider), typeof(VRInteractiveItem)).transform.localPosition = new Vector3(0, 0, 10);
        };
        SceneManager.LoadScene("Press");
        Engine.Frame(0.02f);
        Engine.Frame(0.02f);
        var item = Object.FindObjectOfType<VRInteractiveItem>();
        var raised = new List<string>();
        item.OnDown += () => raised.Add("Down");
        item.OnUp += () => raised.Add("Up");
        item.OnClick += () => raised.Add("Click");
        item.OnDoubleClick += () => raised.Add("DoubleClick");
        // Two press and release pairs, one 0.02 s frame each; the expected order puts DoubleClick
        // right after the second Click.
        for (int press = 0; press < 2; press++)
        {
            Input.mouseDown.Add(0);
            Engine.Frame(0.02f);
            Input.mouseUp.Add(0);
            Engine.Frame(0.02f);
        }
        // Destroying every object before the assertion means a failure still leaves nothing behind
        // for later tests.
        foreach (GameObject go in Engine.Objects) Object.Destroy(go);

        Assert.Equal(new[] { "Down", "Up", "Click", "Down", "Up", "Click", "DoubleClick" }, raised);
    }

    [Fact]
    public void PlatformSwitchesTheGoogleVRPartsAndCardboardButtonsSetVRMode()
    {
        using var world = new World();
        world.Standard();
        App gear = world.Run("wait 3;show;back", "--platform", "GearVR");
        App cardboard = world.Run("wait 3;click CardboardToggle;show;click CardboardNo;wait 0.3;show;click CardboardYes;wait 0.3;show");

        Assert.Contains("off=GvrHead", gear.Shows[0]["Head"]);
        Assert.Contains("off=GvrViewer", gear.Shows[0]["GvrViewer"]);
        Assert.Null(gear.Shows[0]["CardboardSwitch"]);
        Assert.Contains("System UI: ConfirmQuit", gear.Output);
        Assert.DoesNotContain("off=", cardboard.Shows[0]["Head"]);
        Assert.Contains("vrmode=on", cardboard.Shows[0]["GvrViewer"]);
        Assert.Contains("vrmode=off", cardboard.Shows[1]["GvrViewer"]);
        Assert.NotNull(cardboard.Shows[1]["Fade"]);
        Assert.Contains("vrmode=on", cardboard.Shows[2]["GvrViewer"]);
    }

    [Fact]
    public void DragTurnsTheViewUnlessItStartsOnAButtonAndTheYawIsKept()
    {
        using var world = new World();
        world.Standard();
        App app = world.Run("wait 3;look 30 0;drag 100;wait 0.1;show;gaze buttonEvents;drag 100;show;click CardboardNo;wait 0.5;show");

        // Pitch 30 and yaw 0, then a drag of 100 gives yaw 320; the drag begun on buttonEvents
        // leaves it there, and so does CardboardNo.
        Assert.Contains("yaw=320", app.Shows[0]["Rig"]);
        Assert.Contains("yaw=320", app.Shows[1]["Rig"]);
        Assert.Contains("yaw=320", app.Shows[2]["Rig"]);
    }

    [Fact]
    public void FpsCounterTrackingResetAndOneDeviceManager()
    {
        using var world = new World();
        world.Standard();
        App app = world.Run("wait 3;show;key F;show;key F;show;pause;resume;click CardboardNo;wait 0.5;show");

        Assert.Matches("text=\"\\d+ fps\"", app.Shows[0]["FPS"]);
        Assert.Contains("off=Text", app.Shows[1]["FPS"]);
        Assert.DoesNotContain("off=", app.Shows[2]["FPS"]);
        // Two recentre logs are expected over the whole run, which includes the pause and resume.
        Assert.Equal(2, Regex.Matches(app.Output, "Tracking recentred").Count);
        Assert.Equal(1, app.Shows[3].Count("VRDeviceManager"));
    }
}
