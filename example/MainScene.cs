// The scene "main": the title screen's camera and the 3D main menu with its settings.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers a builder for the scene "main" that assembles the title screen in code: a camera, a
/// world-space canvas holding the menu, and three panels for the buttons, the new-game confirmation
/// and the settings. MainMenuUI is the hub. Most buttons reach it by message name, and it is given
/// the continue button and the three panels as fields. bl_UMGOptions shares its object and receives
/// the quality dropdown and vsync toggle. AudioOptions reads the mixer groups from Prefabs, so
/// Prefabs.Register must already have filled them when this scene is built.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Registration only hands over BuildMain; nothing is built at this point.
    /// </summary>
    public static void Register() => EngineHost.RegisterScene("main", BuildMain);

    static void BuildMain()
    {
        Build.MainCamera(new Vector3(0, 2, -10), new Vector3(0, 2, 0));

        // The menu on the stage; its raycaster stays off until the curtains have opened.
        var menu = Build.Rect("3DMainMenu", null, 640, 360, 1280, 720);
        Build.Add<Canvas>(menu.gameObject).renderMode = RenderMode.WorldSpace;
        Build.Add<GraphicRaycaster>(menu.gameObject).enabled = false;

        var ui = Build.Go("MainMenu", menu, typeof(RectTransform));
        // MainMenuUI and bl_UMGOptions sit on the same MainMenu object, under the canvas.
        var mm = Build.Add<MainMenuUI>(ui);
        var graphics = Build.Add<bl_UMGOptions>(ui);

        var buttons = Build.Rect("Buttons", ui.transform, 640, 360, 300, 300);
        // The menu buttons are centred at x 640 and stacked 60 units apart, from y 460 down to 220
        // for the website button.
        Place(Build.SendButton("StartButton", buttons, mm, "OnStartButtonPressed"), 640, 460, "New game");
        // The continue button is the only menu button stored as a field on MainMenuUI.
        mm.continueButton = Place(Build.SendButton("ContinueButton", buttons, mm, "OnContinueButtonPressed"), 640, 400, "Continue");
        Place(Build.SendButton("SettingsButton", buttons, mm, "OnSettingsButtonPressed"), 640, 340, "Settings");
        Place(Build.SendButton("ExitButton", buttons, mm, "OnExitButtonPressed"), 640, 280, "Exit");
        mm.buttonsPanel = buttons;
        // The website opener sits on the Buttons panel, and its button calls OpenWebsite through a
        // delegate rather than by message name.
        var web = Build.Add<GreenlightWebsiteOpener>(buttons.gameObject);
        Build.Set(web, "source", "mainmenu");
        Place(Build.Button("WebsiteButton", buttons, web.OpenWebsite), 640, 220, "Website");

        var confirm = Build.Rect("ConfirmStart", ui.transform, 640, 360, 400, 200);
        Build.Label("Question", confirm, "Start a new game? The saved game will be lost.").rectTransform.position = new Vector3(640, 400, 0);
        Place(Build.SendButton("ConfirmStartButton", confirm, mm, "OnConfirmStartButtonPressed"), 560, 320, "Start");
        // Cancel calls OnConfirmStartButtonCanceled through a delegate, while Start sends its
        // message by name; the two buttons sit 160 apart at y 320.
        Place(Build.Button("CancelStartButton", confirm, mm.OnConfirmStartButtonCanceled), 720, 320, "Cancel");
        mm.confirmStartPanel = confirm;

        // Settings: the AudioOptions panel finds its sliders by the names "MusicVolume" and "MasterVolume".
        var settings = Build.Rect("Settings", ui.transform, 640, 360, 500, 400);
        var audio = Build.Add<AudioOptions>(settings.gameObject);
        Build.Set(audio, "sounds", Prefabs.Sounds);
        Build.Set(audio, "music", Prefabs.Music);
        var music = VolumeSlider("MusicVolume", settings, 460, "Music");
        // The lambda ignores the new value v and passes the captured slider itself, so
        // AudioOptions reads the slider's current value.
        music.onValueChanged.AddListener(v => audio.ChangeMusicVolume(music));
        var master = VolumeSlider("MasterVolume", settings, 400, "Sound");
        master.onValueChanged.AddListener(v => audio.ChangeMasterVolume(master));
        var language = Build.Dropdown("LanguageDropdown", settings);
        language.transform.position = new Vector3(640, 340, 0);
        Build.Add<LanguageDropdown>(language.gameObject);
        var quality = Build.Dropdown("QualityDropdown", settings);
        quality.transform.position = new Vector3(640, 300, 0);
        // The quality dropdown and the vsync toggle are stored on the bl_UMGOptions on the
        // MainMenu object, not on the settings panel.
        Build.Set(graphics, "qualityDropdown", quality);
        var vsync = Build.Toggle("VSyncToggle", settings);
        vsync.transform.position = new Vector3(640, 270, 0);
        Build.Set(graphics, "vSyncToggle", vsync);
        Place(Build.SendButton("ApplyButton", settings, mm, "OnApplyButtonPressed"), 640, 220, "Apply");
        mm.settingsPanel = settings;
    }

    /// <summary>
    /// Moves the button to (x, y, 0) and writes the label into its first Text child, inactive
    /// children included. It returns the same button so calls can be nested in assignments.
    /// </summary>
    static Button Place(Button b, float x, float y, string label)
    {
        b.transform.position = new Vector3(x, y, 0);
        b.GetComponentInChildren<Text>(true).text = label;
        return b;
    }

    // A whole-decibel slider from the muting floor -35 up to 0, with its caption.
    static Slider VolumeSlider(string name, Transform parent, float y, string caption)
    {
        var s = Build.Slider(name, parent, -35, 0, 0);
        // With whole numbers over -35 to 0, the slider has 36 positions.
        s.wholeNumbers = true;
        s.transform.position = new Vector3(700, y, 0);
        // The caption is a child of the slider but sits 180 units to its left, at x 520 against
        // 700, on the same row.
        Build.Label("Caption", s.transform, caption).rectTransform.position = new Vector3(520, y, 0);
        return s;
    }
}
