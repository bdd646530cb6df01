// The start: plays the engine's part for the scripts in src/. It builds the scenes Main, 360Video
// and 2DVideo as the engine would load them (objects, components, serialized fields), runs frames
// in real time and takes typed commands from standard input, one a line.
// dotnet run --project example -- --content URL --data DIR [--platform Cardboard|GearVR] [--offline]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// Stands in for the engine: Main registers a builder for each scene name with SceneManager, loads
/// Main, then loops, advancing Engine by one fixed step per turn while a background thread queues
/// standard-input lines. Each turn runs one frame and then takes at most one queued line as a
/// command. Commands either fill Input's collections just before the frames they run or call
/// scripts directly, and "show" prints what the active objects display. The builders create objects
/// and wire the scripts' fields, private ones by reflection, much as a loaded scene would. The
/// static settings parsed from the arguments are read again whenever Main is rebuilt.
/// </summary>
public static class Program
{
    /// <summary>
    /// The game time each frame advances, whatever the real time. The sleep after each frame is
    /// (int)(1000/60) = 16 ms, so frames run slightly faster than 60 a second in real time.
    /// </summary>
    const float Step = 1 / 60f;
    /// <summary>
    /// Keys are argument names without their leading dashes. A flag with no value, such as
    /// "--offline", is stored as "".
    /// </summary>
    static readonly Dictionary<string, string> settings = new Dictionary<string, string>();
    /// <summary>
    /// Built once, when the class is first used, and named so that Show can print which icon an
    /// Image carries. Every scene build reuses the same instances.
    /// </summary>
    static readonly Sprite defaultThumb = Art("default"), playIcon = Art("play"), downloadIcon = Art("download"),
        pauseIcon = Art("pause"), muteIcon = Art("mute"), unmuteIcon = Art("unmute");

    public static void Main(string[] args)
    {
        // A flag takes the next argument as its value unless that argument starts with "--". For
        // example, "--offline --data d" gives offline="" and data="d". A repeated flag keeps its
        // last value.
        for (int i = 0; i < args.Length; i++)
            settings[args[i].TrimStart('-')] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "";
        // Set before the first scene is loaded, so the scripts see the folder from their first
        // frame.
        if (settings.TryGetValue("data", out string data)) Application.persistentDataPath = data;
        if (settings.ContainsKey("offline")) Application.internetReachability = NetworkReachability.NotReachable;
        // Both video scenes use one builder, so they build the same objects under different scene
        // names.
        SceneManager.sceneBuilders["Main"] = BuildMain;
        SceneManager.sceneBuilders["360Video"] = BuildVideo;
        SceneManager.sceneBuilders["2DVideo"] = BuildVideo;
        SceneManager.LoadScene("Main");

        var lines = new BlockingCollection<string>();
        // The reader thread is a background thread, so it does not keep the process alive after
        // "quit". CompleteAdding at end of input lets IsCompleted turn true once the queue is
        // drained, which ends the loop.
        new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) lines.Add(line); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            Frame();
            // TryTake does not block, so frames keep running while no command waits. Command
            // returns false only for "quit".
            if (lines.TryTake(out string line) && !Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) break;
        }
    }

    /// <summary>One frame of real time.</summary>
    static void Frame()
    {
        Engine.Frame(Step);
        Thread.Sleep((int)(Step * 1000));
    }

    static bool Command(string[] words)
    {
        // A blank line splits into no words and is ignored.
        if (words.Length == 0) return true;
        // A bad number, a missing word, an unknown name or an exception thrown by a script is
        // caught below and printed, and the loop goes on.
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                // Runs frames until the summed steps reach the given seconds. For example, "wait
                // 1" runs about 60 frames. The bound is parsed again on every pass.
                case "wait": for (float t = 0; t < float.Parse(words[1]); t += Step) Frame(); break;
                case "gaze":
                    // Turns the Head (the camera's parent) in world space so that the camera faces
                    // the named object. Yaw is atan2(x, z), because forward is +z. Pitch is the
                    // negated elevation, because a positive x rotation tilts the view down. For
                    // example, d = (1, 0, 1) gives yaw 45 and pitch 0, and d = (0, 1, 1) gives
                    // pitch -45, which looks up.
                    Vector3 d = Find(words[1]).transform.position - Camera.main.transform.position;
                    float flat = (float)Math.Sqrt(d.x * d.x + d.z * d.z);
                    Camera.main.transform.parent.rotation = Quaternion.Euler(-Degrees(d.y, flat), Degrees(d.x, d.z), 0);
                    break;
                // Pitch then yaw in degrees. Unlike "gaze", this sets the rotation relative to the
                // Rig, which RotateView is given in BuildMain.
                case "look": Camera.main.transform.parent.localRotation = Quaternion.Euler(float.Parse(words[1]), float.Parse(words[2]), 0); break;
                case "click":
                    // Bypasses gaze and the selection radial. A button that is not interactable
                    // only produces a warning, and OnPointerClick is still called, with null event
                    // data.
                    Button button = Find(words[1]).GetComponent<Button>() ?? throw new Exception(words[1] + " is no button");
                    if (!button.interactable) Console.WriteLine(words[1] + " is not interactable");
                    button.OnPointerClick(null);
                    break;
                // The trigger goes down in one frame and up in the next, so VRInput raises OnDown,
                // then OnUp and OnClick, over two frames.
                case "press": Frames(() => Input.mouseDown.Add(0), () => Input.mouseUp.Add(0)); break;
                case "drag":
                    // Three frames: the touch begins with the trigger down, then moves
                    // horizontally by the given delta, then ends with the trigger up. Scripts that
                    // read touches and scripts that read the trigger both see the drag.
                    Frames(() => { Input.mouseDown.Add(0); Input.touches.Add(new Touch { phase = TouchPhase.Began }); },
                        () => Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(float.Parse(words[1]), 0) }),
                        () => { Input.mouseUp.Add(0); Input.touches.Add(new Touch { phase = TouchPhase.Ended }); });
                    break;
                case "key":
                    // The name must match a KeyCode member exactly. Any other name throws, and the
                    // exception is reported by the catch.
                    KeyCode key = Enum.Parse<KeyCode>(words[1]);
                    Frames(() => Input.keysDown.Add(key), () => Input.keysUp.Add(key));
                    break;
                // Calls the handler directly instead of simulating the headset's back button.
                case "back": UnityEngine.Object.FindObjectOfType<GearMainManager>().HandleShortPress(); break;
                case "pause": case "resume": Engine.ApplicationPause(words[0] == "pause"); break;
                case "show": Show(); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        // Every command except "quit" keeps the loop running, including commands that failed.
        return true;
    }

    /// <summary>
    /// Takes y first, like Math.Atan2. For example, Degrees(1, 1) = 45.
    /// </summary>
    static float Degrees(float y, float x) => (float)(Math.Atan2(y, x) * 180 / Math.PI);

    /// <summary>
    /// Throwing lets Command's catch report a missing name rather than failing later on null.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new Exception("no active object named " + name);

    /// <summary>Sets each frame's input before it runs.</summary>
    static void Frames(params Action[] inputs)
    {
        // Each input is applied right before its own frame, so n inputs take n frames.
        foreach (Action input in inputs) { input(); Frame(); }
    }

    /// <summary>What a viewer sees: each active object's texts, images, buttons, colliders, skins and player.</summary>
    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // May be missing, because BuildVideo creates no AppData, so the skin lookup below tests it
        // first.
        AppData app = UnityEngine.Object.FindObjectOfType<AppData>();
        // Objects that are inactive in the hierarchy are left out, such as the hidden Radial or
        // DeleteConfirm.
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            var parts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                // Collider, disabled behaviour and Text exclude each other, so a disabled Text
                // prints only as off=Text and its words are not shown. The checks below are
                // independent, so one Image can add several parts.
                if (c is Collider collider) parts.Add("collider=" + (collider.enabled ? "on" : "off"));
                else if (c is Behaviour b && !b.enabled) parts.Add("off=" + c.GetType().Name);
                else if (c is Text t) parts.Add("text=\"" + t.text.Replace("\r\n", " ") + "\" " + t.color);
                // A sprite with no name prints as "thumbnail". Every sprite made by Art has a
                // name. The fill is shown only when below 1, for example fill=0.50.
                if (c is Image i) parts.Add("image " + i.color + (i.sprite ? " sprite=" + (i.sprite.name ?? "thumbnail") : "") + (i.fillAmount < 1 ? $" fill={i.fillAmount:0.00}" : ""));
                // Each colour property set on the graphic's material is printed as name=value.
                if (c is Graphic g) parts.AddRange(g.material.colors.Select(p => p.Key + "=" + p.Value));
                if (c is Button button) parts.Add("button=" + button.state);
                if (c is CanvasGroup group) parts.Add($"alpha={group.alpha:0.00}");
                if (c is Animator animator && animator.played != null) parts.Add("played=" + animator.played);
                if (c is GvrViewer viewer) parts.Add("vrmode=" + (viewer.VRModeEnabled ? "on" : "off"));
                if (c is MeshRenderer renderer)
                {
                    Texture2D texture = renderer.material.GetTexture("_MainTex");
                    // The index of the background's texture in mainBackgrounds, or -1 when there
                    // is no AppData, no texture or no match. The same index is used to name the
                    // category from currentData.primaryCategories.
                    int skin = app && texture ? Array.IndexOf(app.mainBackgrounds, texture) : -1;
                    parts.Add("scale=" + go.transform.localScale + (skin < 0 ? "" : " skin=" + app.currentData.primaryCategories[skin].primaryCategoryName));
                }
                if (c is MediaPlayerCtrl player)
                    parts.Add($"player={player.GetCurrentState()} {player.GetSeekPosition() / 1000f:0.0}/{player.GetDuration() / 1000f:0.0}s loop={player.m_bLoop} volume={player.volume}");
            }
            Vector3 rotation = go.transform.rotation.eulerAngles;
            // Printed only when pitch or yaw is nonzero, and roll is ignored. Euler angles run
            // from 0 to 360, so a 45-degree upward pitch prints as 315.
            if (rotation.x != 0 || rotation.y != 0) parts.Add($"yaw={rotation.y:0} pitch={rotation.x:0}");
            Console.WriteLine(go.name + ": " + string.Join(" ", parts) + " at " + go.transform.position);
        }
    }

    /// <summary>
    /// A sprite with nothing but a name, enough for Show to tell the icons apart.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>A UI object under parent at (x, y, z), w by h; a BoxCollider on it takes that size.</summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z, float w, float h, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent);
        // Local to the parent. Under the 0.01-scaled canvases, 100 units here make one world unit.
        go.transform.localPosition = new Vector3(x, y, z);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        // The collider gets the rect's width and height and zero depth, so the gaze ray hits
        // exactly the visible rect.
        if (go.GetComponent<BoxCollider>() is BoxCollider box) box.size = new Vector3(w, h, 0);
        return go;
    }

    /// <summary>A button with a label (child 0) and an icon (child 1), as the menus expect.</summary>
    static GameObject Button(string name, Transform parent, float x, float y, float z, params Type[] types)
    {
        // Every button is 40 by 40 with an Image, Button, BoxCollider and Animator. The Label text
        // is the button's own name, which Show then prints.
        GameObject go = Make(name, parent, x, y, z, 40, 40, new[] { typeof(Image), typeof(Button), typeof(BoxCollider), typeof(Animator) }.Concat(types).ToArray());
        Make("Label", go.transform, 0, -25, 0, 40, 10, typeof(Text)).GetComponent<Text>().text = name;
        Make("Icon", go.transform, 0, 0, 0, 30, 30, typeof(Image));
        return go;
    }

    /// <summary>Sets a serialized field, private ones too, as a scene file does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Shorthand for GetComponent in the wiring below.
    /// </summary>
    static T Get<T>(this GameObject go) => go.GetComponent<T>();
    static T Get<T>(this Transform t) => t.GetComponent<T>();

    /// <summary>Head (GvrHead) › "Camera" with the gaze parts, the radial and the reticle; returns the camera.</summary>
    public static GameObject BuildCamera(Transform rig)
    {
        // The camera's parent is this Head. The gaze and look commands, TogglePlatform's head
        // field and BuildVideo all reach the Head through camera.transform.parent.
        var head = new GameObject("Head", typeof(GvrHead));
        head.transform.SetParent(rig);
        GameObject camera = Make("Camera", head.transform, 0, 0, 0, 0, 0, typeof(Camera), typeof(SelectionRadial), typeof(VRInput),
            typeof(Reticle), typeof(VREyeRaycaster), typeof(StereoController), typeof(GvrAudioListener));
        // Radial must be created before Reticle, so that Reticle is child 1. BuildVideo looks the
        // reticle up with GetChild(1). Radial starts empty and hidden until SelectionRadial.Show
        // activates it.
        GameObject radial = Make("Radial", camera.transform, 0, 0, 2, 0.1f, 0.1f, typeof(Image));
        radial.GetComponent<Image>().fillAmount = 0;
        radial.SetActive(false);
        // Placed at depth 5, the same distance Reticle.SetPosition uses by default.
        GameObject reticle = Make("Reticle", camera.transform, 0, 0, 5, 0.1f, 0.1f, typeof(Image));
        // These names must match the scripts' private serialized fields exactly, as Set looks them
        // up by name.
        Set(camera.Get<SelectionRadial>(), "m_Selection", radial.Get<Image>());
        Set(camera.Get<Reticle>(), "m_ReticleTransform", reticle.transform);
        Set(camera.Get<Reticle>(), "m_Camera", camera.transform);
        Set(camera.Get<VREyeRaycaster>(), "m_Camera", camera.transform);
        Set(camera.Get<VREyeRaycaster>(), "m_Reticle", camera.Get<Reticle>());
        Set(camera.Get<VREyeRaycaster>(), "m_VrInput", camera.Get<VRInput>());
        return camera;
    }

    /// <summary>
    /// A child of the camera, half a unit ahead, so the fade image moves with the view.
    /// </summary>
    static FadeTransition BuildFade(GameObject camera) =>
        Make("Fade", camera.transform, 0, 0, 0.5f, 2, 2, typeof(Image), typeof(FadeTransition)).Get<FadeTransition>();

    static void BuildMain()
    {
        // AppData is built first. The --content argument replaces its appAddress, and without it
        // the field keeps the value the component starts with.
        var app = new GameObject("AppManager", typeof(AppData)).Get<AppData>();
        app.appAddress = settings.GetValueOrDefault("content", app.appAddress);
        var rig = new GameObject("Rig");
        GameObject camera = BuildCamera(rig.transform);
        // Ten units ahead of the rig at scale 0.01, so the 800 by 600 canvas spans 8 by 6 world
        // units.
        GameObject canvas = Make("Canvas", null, 0, 0, 10, 800, 600);
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        Make("Underline", canvas.transform, 0, 190, 0, 130, 4, typeof(Image));
        GameObject description = Make("Description", canvas.transform, 0, -210, 0, 600, 40, typeof(Text));
        // A large, centred background at the origin, around the rig.
        GameObject background = Make("Background", null, 0, 0, 0, 0, 0, typeof(MeshRenderer));
        background.transform.localScale = new Vector3(50, 50, 50);

        GameObject frame = Make("SubFrame", canvas.transform, 0, 150, 0, 453, 32, typeof(Image));
        // With its pivot set on the left (below), the 364-wide mask spans x -182 to 182 inside the
        // 453-wide frame.
        GameObject mask = Make("SubMask", frame.transform, -182, 0, 0, 364, 30, typeof(Image));
        GameObject strip = Make("SubStrip", mask.transform, 0, 0, 0, 546, 100, typeof(HorizontalLayoutGroup));
        strip.Get<HorizontalLayoutGroup>().spacing = 11;
        foreach (GameObject row in new[] { mask, strip }) ((RectTransform)row.transform).pivot = new Vector2(0, 0.5f);
        // Six category buttons 91 units apart: 80 wide plus the strip's spacing of 11. The strip
        // is 6 × 91 = 546 wide and the mask 4 × 91 = 364, so four buttons show at a time.
        GameObject[] subs = Enumerable.Range(0, 6).Select(i =>
        {
            GameObject sub = Make("Sub" + i, strip.transform, 91 * i, 0, 0, 80, 30, typeof(Image), typeof(Button), typeof(BoxCollider), typeof(SelectSecondaryCategory));
            ((RectTransform)sub.transform).pivot = new Vector2(0, 0.5f);
            // With the button's left pivot, x 40 centres the text on the 80-wide button.
            Make("Text", sub.transform, 40, 0, 0, 80, 30, typeof(Text));
            return sub;
        }).ToArray();
        // At ±245 the arrows sit just outside the frame's edges at ±226.5.
        GameObject back = Make("Back", canvas.transform, -245, 150, 0, 30, 30, typeof(Image), typeof(Button), typeof(BoxCollider), typeof(ScrollCategories));
        GameObject next = Make("Forward", canvas.transform, 245, 150, 0, 30, 30, typeof(Image), typeof(Button), typeof(BoxCollider), typeof(ScrollCategories));

        GameObject grid = Make("Grid", canvas.transform, 0, 20, 0, 324, 250, typeof(GridLayoutGroup));
        grid.Get<GridLayoutGroup>().cellSize = new Vector2(100, 100);
        grid.Get<GridLayoutGroup>().spacing = new Vector2(10, 10);
        GameObject[] tiles = Enumerable.Range(0, 6).Select(i =>
        {
            // A 3 by 2 grid of 100-unit cells with gaps of 10. Tile i sits at x = -110 + 110·(i
            // mod 3) and y = 55 - 110·(i div 3), so tile 4 is at (0, -55).
            GameObject tile = Make("Tile" + i, grid.transform, -110 + 110 * (i % 3), 55 - 110 * (i / 3), 0, 100, 100, typeof(Image), typeof(Button), typeof(BoxCollider), typeof(SelectContent));
            Make("Label", tile.transform, 0, -40, 0, 100, 20, typeof(Text));
            // Hidden at first. At 104 units it shows a 2-unit border around the tile when turned
            // on.
            Make("Stroke", tile.transform, 0, 0, 0, 104, 104, typeof(Image)).SetActive(false);
            return tile;
        }).ToArray();

        GameObject actionMenu = Make("ActionMenu", canvas.transform, 0, 20, 0, 100, 100, typeof(Animator));
        // At local z -10 the menu's buttons sit nearer the camera than the tiles they cover.
        GameObject playDownload = Button("PlayDownload", actionMenu.transform, -25, 20, -10, typeof(ActionPlayDownload));
        GameObject delete = Button("Delete", actionMenu.transform, 25, 20, -10, typeof(ActionDeleteContent));
        GameObject confirmDelete = Make("DeleteConfirm", delete.transform, 0, -60, -10, 100, 40, typeof(Animator));
        // The order matters: the first button takes enum value 0 and the second takes 1, as
        // assigned in the loop further down.
        GameObject[] deleteYesNo = { Button("DeleteYes", confirmDelete.transform, -25, 0, 0, typeof(ActionConfirmDelete)), Button("DeleteNo", confirmDelete.transform, 25, 0, 0, typeof(ActionConfirmDelete)) };
        confirmDelete.SetActive(false);
        GameObject close = Button("Close", actionMenu.transform, 45, 45, -10, typeof(ActionCloseMenu));
        GameObject loop = Button("Loop", actionMenu.transform, -25, -20, -10, typeof(ActionLoopVideo));
        GameObject status = Make("Status", actionMenu.transform, 25, -20, -10, 60, 30, typeof(Text));
        GameObject load = Make("LoadIndicator", actionMenu.transform, 0, 0, -10, 100, 100, typeof(Image));
        // Starts empty. It is shown only when its fill drops below 1.
        load.Get<Image>().fillAmount = 0;

        // One object carries the main menu's controller scripts, so each of their GetComponent
        // lookups finds the others.
        var controller = new GameObject("_SceneController", typeof(AudioSource), typeof(GenerateMainUI), typeof(DownloadManager), typeof(ActionMenu));
        controller.Get<AudioSource>().mute = true;
        GameObject clear = Button("ClearCache", canvas.transform, 300, -200, 0, typeof(ClearCache));
        GameObject confirmClear = Make("ClearConfirm", clear.transform, 0, -60, -10, 100, 40, typeof(Animator));
        GameObject[] clearYesNo = { Button("ClearYes", confirmClear.transform, -25, 0, 0, typeof(ConfirmClearCache)), Button("ClearNo", confirmClear.transform, 25, 0, 0, typeof(ConfirmClearCache)) };
        FadeTransition fade = BuildFade(camera);
        Make("ConnectionWarning", canvas.transform, 0, -250, 0, 400, 30, typeof(Text), typeof(ConnectionWarning)).Get<Text>().text = "No internet connection";
        var platform = new GameObject("Platform", typeof(TogglePlatform)).Get<TogglePlatform>();
        var viewer = new GameObject("GvrViewer", typeof(GvrViewer)).Get<GvrViewer>();
        var rotate = new GameObject("ViewRotator", typeof(RotateView)).Get<RotateView>();
        new GameObject("GearManager", typeof(GearMainManager));
        var cardboard = new GameObject("CardboardSwitch", typeof(ToggleCardboard)).Get<ToggleCardboard>();
        Action[] vrActions = { cardboard.EnableVR, cardboard.DisableVR, cardboard.ToggleVRMode };
        // Each button's listener calls the action with the same index. Only the first two buttons
        // are also handed to ToggleCardboard below.
        Button[] vrButtons = new[] { "CardboardYes", "CardboardNo", "CardboardToggle" }.Select((name, i) =>
        {
            GameObject go = Make(name, cardboard.transform, 0, 0, 0, 40, 20, typeof(Image), typeof(Button));
            go.Get<Button>().onClick.AddListener(vrActions[i]);
            return go.Get<Button>();
        }).ToArray();
        new GameObject("VRDeviceManager", typeof(VRDeviceManager));
        new GameObject("TrackingReset", typeof(VRTrackingReset));
        Make("FPS", canvas.transform, -300, 250, 0, 100, 30, typeof(Text), typeof(VRFPSCounter));

        var ui = controller.Get<GenerateMainUI>();
        ui.descriptionText = description.Get<Text>();
        ui.mainBackground = background.Get<MeshRenderer>();
        ui.canvasMain = canvas.transform;
        ui.actionMenu = actionMenu;
        ui.selectionRadial = camera.Get<SelectionRadial>();
        ui.nextButton = next.Get<ScrollCategories>();
        ui.backButton = back.Get<ScrollCategories>();
        ui.inactiveColor = Color.gray;
        ui.activeColor = Color.white;
        ui.strokeColor = new Color(0.2f, 0.6f, 1);
        ui.selectedColor = new Color(0.2f, 0.6f, 1);
        ui.font = new Font();
        ui.secondaryButtons = subs;
        ui.layoutGroupTrans = (RectTransform)strip.transform;
        ui.contentButtons = tiles;
        ui.buttonsLayoutGroup = grid;
        ui.defaultThumb = defaultThumb;
        // Each category button reports back to the same GenerateMainUI.
        foreach (GameObject sub in subs) sub.Get<SelectSecondaryCategory>().generateMainUI = ui;
        foreach (GameObject arrow in new[] { back, next })
        {
            var scroll = arrow.Get<ScrollCategories>();
            // Direction comes from which object the arrow is. Each arrow also gets a link to the
            // other arrow and to the strip it scrolls.
            scroll.scrollDirection = arrow == next ? ScrollCategories.ScrollDirection.Forward : ScrollCategories.ScrollDirection.Back;
            scroll.otherScrollCategories = (arrow == next ? back : next).Get<ScrollCategories>();
            scroll.generateMainUI = ui;
            scroll.scrollGroup = (RectTransform)strip.transform;
        }

        var menu = controller.Get<ActionMenu>();
        menu.downloadManager = controller.Get<DownloadManager>();
        menu.playDownloadButton = playDownload.Get<ActionPlayDownload>();
        menu.deleteButton = delete.Get<ActionDeleteContent>();
        menu.closeButton = close.Get<ActionCloseMenu>();
        menu.loopButton = loop.Get<ActionLoopVideo>();
        menu.actionMenu = actionMenu;
        menu.confirmDeleteButtons = confirmDelete;
        menu.statusText = status.Get<Text>();
        menu.loadIndicator = load.Get<Image>();
        menu.playDownloadButton.downloadManger = menu.downloadManager;
        menu.playDownloadButton.fadeTransition = fade;
        menu.playDownloadButton.playIcon = playIcon;
        menu.playDownloadButton.downloadIcon = downloadIcon;
        menu.loopButton.generateMainUI = ui;
        // actionMenu is set by reflection because the field may be private on these scripts.
        foreach (var part in new Component[] { menu.playDownloadButton, menu.deleteButton, menu.closeButton, menu.loopButton })
            Set(part, "actionMenu", menu);
        // Index i becomes the enum value, so the yes/no arrays must follow the enums' order.
        for (int i = 0; i < 2; i++)
        {
            deleteYesNo[i].Get<ActionConfirmDelete>().actionMenu = menu;
            deleteYesNo[i].Get<ActionConfirmDelete>().buttonAction = (ActionConfirmDelete.ButtonAction)i;
            clearYesNo[i].Get<ConfirmClearCache>().buttonAction = (ConfirmClearCache.ButtonAction)i;
        }

        // Defaults to Cardboard. A name that is not a Platform member makes Enum.Parse throw while
        // Main is being built.
        platform.platform = Enum.Parse<TogglePlatform.Platform>(settings.GetValueOrDefault("platform", "Cardboard"));
        platform.cardboardParts = new[] { cardboard.gameObject };
        platform.viewer = viewer;
        // The Head built by BuildCamera.
        platform.head = camera.transform.parent.Get<GvrHead>();
        platform.stereo = camera.Get<StereoController>();
        platform.listener = camera.Get<GvrAudioListener>();
        platform.rView = rotate;
        // RotateView turns the whole Rig, so "look" stays relative to whatever rotation it sets.
        rotate.camera = rig;
        cardboard.cardboardButtonYes = vrButtons[0];
        cardboard.cardboardButtonNo = vrButtons[1];
    }

    /// <summary>360Video and 2DVideo: the player's controller, camera, screen, fade and the playback menu.</summary>
    static void BuildVideo()
    {
        // RunVideo gets the screen, fade and playback menu wired below.
        var controller = new GameObject("_SceneController", typeof(RunVideo));
        GameObject camera = BuildCamera(new GameObject("Rig").transform);
        // A 16 by 9 screen twelve units ahead.
        GameObject screen = Make("Screen", null, 0, 0, 12, 0, 0, typeof(MeshRenderer));
        screen.transform.localScale = new Vector3(16, 9, 1);
        FadeTransition fade = BuildFade(camera);
        var menuRoot = new GameObject("VideoMenu", typeof(VideoPlaybackMenu), typeof(AudioSource));
        // The menu canvas hangs above and ahead of the viewer. Its CanvasGroup alpha is what Show
        // prints for fading.
        GameObject canvas = Make("MenuCanvas", menuRoot.transform, 0, 6, 8, 600, 200, typeof(CanvasGroup));
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        // Starts hidden.
        GameObject open = Button("Open", canvas.transform, 0, 0, 0, typeof(VideoOpenMenu));
        open.SetActive(false);
        // Five controls 100 units apart, from x -200 to 200. Each button's Info text becomes child
        // 2, after its Label and Icon.
        GameObject[] controls = new[] { ("PlayPause", typeof(VideoPlayPauseButton)), ("VideoLoop", typeof(VideoLoopButton)), ("Restart", typeof(VideoRestartButton)),
            ("End", typeof(VideoEndButton)), ("Audio", typeof(VideoAudioButton)) }.Select((c, i) =>
        {
            GameObject go = Button(c.Item1, canvas.transform, -200 + 100 * i, 0, 0, c.Item2);
            Make("Info", go.transform, 0, 40, 0, 80, 20, typeof(Text));
            return go;
        }).ToArray();
        // Starts at x -500 and is 1000 wide, so it is centred under the buttons. The Marker and
        // its Time text are children of the timeline.
        GameObject timeline = Make("Timeline", canvas.transform, -500, -60, 0, 1000, 10, typeof(Image), typeof(VideoTimeline));
        GameObject marker = Make("Marker", timeline.transform, 0, 0, 0, 10, 20, typeof(Image));
        Make("Time", marker.transform, 0, 20, 0, 120, 20, typeof(Text));

        var run = controller.Get<RunVideo>();
        run.screen = screen;
        run.fadeTransition = fade;
        run.videoPlaybackMenu = menuRoot.Get<VideoPlaybackMenu>();
        var menu = run.videoPlaybackMenu;
        menu.aSource = menuRoot.Get<AudioSource>();
        // Child 1 of the camera is the Reticle, which relies on the creation order in BuildCamera.
        menu.reticle = camera.transform.GetChild(1).Get<Image>();
        menu.mainCam = camera.transform;
        menu.openButton = open;
        (menu.playButton, menu.loopButton, menu.restartButton, menu.endButton, menu.audioButton) = (controls[0], controls[1], controls[2], controls[3], controls[4]);
        menu.timeline = timeline;
        controls[0].Get<VideoPlayPauseButton>().playSprite = playIcon;
        controls[0].Get<VideoPlayPauseButton>().pauseSprite = pauseIcon;
        controls[3].Get<VideoEndButton>().fadeTransition = fade;
        controls[4].Get<VideoAudioButton>().muteSprite = muteIcon;
        controls[4].Get<VideoAudioButton>().unmuteSprite = unmuteIcon;
    }
}
