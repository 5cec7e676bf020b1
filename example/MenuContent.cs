// The scene "menuContent" (loaded additively by SceneTransitioner): UISystem with its panels, the
// notification feed with its bubble prefabs, the audio trip controller and the music player.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the builder for "menuContent", which creates an overlay canvas holding one root object
/// per UI panel, then attaches UISystem and hands it the panel table and the notification feed.
/// Each panel builder returns its root GameObject, and Entry pairs that root with a UISystem.Panel
/// key. Inside the panels, components are linked to their children by field name through Build.Set,
/// and buttons reach handlers by method name or by delegate. The feed's four bubble prefabs are
/// hidden children passed to SpeechBubbleManager. An AudioTripController with the two mixer
/// snapshots and a music source with MusicManager complete the scene, so Prefabs.Register must have
/// created the mixer objects first.
/// </summary>
public static class MenuContent
{
    public static void Register() => EngineHost.RegisterScene("menuContent", BuildMenuContent);

    static void BuildMenuContent()
    {
        var root = Build.Rect("UISystem", null, 640, 360, 1280, 720);
        // As a screen-space overlay, this canvas is drawn over whatever the cameras render, unlike
        // the world-space main menu.
        Build.Add<Canvas>(root.gameObject).renderMode = RenderMode.ScreenSpaceOverlay;
        Build.Add<CanvasScaler>(root.gameObject);
        // This raycaster is left enabled, unlike the main menu's, so the panels take clicks as
        // soon as they are shown.
        Build.Add<GraphicRaycaster>(root.gameObject);

        var notifications = Build.Rect("Notifications", root, 640, 360, 1280, 720);
        Build.Add<UISoundScript>(notifications.gameObject);
        // The feed is built before UISystem so it can be assigned as speechManager. Notifications
        // spans the whole 1280×720 canvas, while the feed itself sits at the top right.
        var feed = Feed(notifications);

        // Six entries, one per panel; the WIN panel comes from the Review builder.
        var panels = new[]
        {
            Entry(UISystem.Panel.EASEL, Easel(root)),
            Entry(UISystem.Panel.GAME_MENU, GameMenu(root)),
            Entry(UISystem.Panel.PAINTING_INSPECTOR, Inspector(root)),
            Entry(UISystem.Panel.ECONOMY_OVERVIEW, Economy(root)),
            Entry(UISystem.Panel.CREDITS, Credits(root)),
            Entry(UISystem.Panel.WIN, Review(root)),
        };
        // Added after the panels, so their own Awake (the easel painter's set-up) runs while they are
        // still shown, before UISystem's Awake hides them.
        var uis = Build.Add<UISystem>(root.gameObject);
        uis.speechManager = feed;
        Build.Set(uis, "panels", panels);

        // startSpeed 20 and stopSpeed 2 are set by field name, next to the two snapshots from
        // Prefabs.
        var trip = Build.Add<AudioTripController>(Build.Go("AudioTrip", root));
        trip.tripShot = Prefabs.TripShot;
        trip.mainShot = Prefabs.MainShot;
        Build.Set(trip, "startSpeed", 20);
        Build.Set(trip, "stopSpeed", 2);

        var music = Build.Go("Music", root);
        // The music source is routed into the mixer's Music group, the same group AudioOptions is
        // given in MainScene.
        Build.Source(music, "Music", 120f).outputAudioMixerGroup = Prefabs.Music;
        Build.Add<MusicManager>(music);
    }

    /// <summary>
    /// Built with an object initializer, so any other fields of PanelEntry keep their defaults.
    /// </summary>
    static UISystem.PanelEntry Entry(UISystem.Panel panel, GameObject go) => new UISystem.PanelEntry { panel = panel, root = go };

    /// <summary>
    /// Same as in MainScene: moves the button, writes the label into its first Text child (inactive
    /// ones included) and returns the button.
    /// </summary>
    static Button Place(Button b, float x, float y, string label)
    {
        b.transform.position = new Vector3(x, y, 0);
        b.GetComponentInChildren<Text>(true).text = label;
        return b;
    }

    /// <summary>
    /// Returns the label so callers can also store it in a component field, as the Economy, Credits
    /// and Review panels do.
    /// </summary>
    static Text Caption(string name, Transform parent, string text, float x, float y)
    {
        var t = Build.Label(name, parent, text);
        t.rectTransform.position = new Vector3(x, y, 0);
        return t;
    }

    // EASEL: the canvas area with the painter and its three brushes, their toggles, the palette, the
    // brush size slider (the first slider under the panel: the painter's scroll wheel finds it) and the buttons.
    static GameObject Easel(Transform root)
    {
        var panel = Build.Rect("EASEL", root, 640, 360, 1200, 700);
        var ui = Build.Add<CanvasPainterUI>(panel.gameObject);

        // This must remain the first Build.Slider call under the panel. Sizes are whole numbers
        // between the bounds 3 and 40.
        var size = Build.Slider("BrushSize", panel, 3, 40, 9);
        size.wholeNumbers = true;
        // Turned bottom-to-top and resized to 30×300, this is a vertical bar at x 1000, to the
        // right of the canvas.
        size.direction = Slider.Direction.BottomToTop;
        size.GetComponent<RectTransform>().sizeDelta = new Vector2(30, 300);
        size.transform.position = new Vector3(1000, 400, 0);
        Build.Add<SliderExtra>(size.gameObject);

        // The passe-partout around the canvas, animated while the brush is on the canvas.
        var passepartout = Build.Rect("Passepartout", panel, 560, 400, 540, 420);
        // This Animator is what CanvasPainter receives as passparnim.
        var passparnim = Build.Add<Animator>(passepartout.gameObject);
        Build.Add<Image>(passepartout.gameObject);

        // The brushes work in canvas pixels from its lower-left corner: the pivot sits there.
        var canvas = Build.Rect("Canvas", panel, 320, 220, 480, 360);
        canvas.pivot = Vector2.zero;
        // With the pivot at zero, this point becomes the lower-left corner, so the 480×360 canvas
        // spans x 320–800 and y 220–580.
        canvas.position = new Vector3(320, 220, 0);
        Build.Add<RawImage>(canvas.gameObject);
        var painter = Build.Add<CanvasPainter>(canvas.gameObject);
        painter.passparnim = passparnim;
        // The three brush tools sit on the canvas object next to the painter, which receives them
        // and their toggles by field name below.
        var basic = Build.Add<BasicBrushTool>(canvas.gameObject);
        // This looping source is also given to the lazy brush, so both tools play through one
        // AudioSource, each with a 0.3 fade time.
        basic.paintingSound = Build.Source(Build.Go("PaintSound", canvas), "BrushLoop", 4f);
        basic.paintingSound.loop = true;
        basic.paintFadeTime = 0.3f;
        var spray = Build.Add<SprayBrushTool>(canvas.gameObject);
        // The spray tool gets three sources, one for each of start, loop and end, each on its own
        // child of the canvas.
        Build.Set(spray, "sprayStartSource", Build.Source(Build.Go("SprayStart", canvas), "SprayStart", 0.2f));
        Build.Set(spray, "sprayLoopSource", Build.Source(Build.Go("SprayLoop", canvas), "SprayLoop", 3f));
        Build.Set(spray, "sprayEndSource", Build.Source(Build.Go("SprayEnd", canvas), "SprayEnd", 0.3f));
        var lazy = Build.Add<LazyBrushTool>(canvas.gameObject);
        lazy.paintingSound = basic.paintingSound;
        lazy.paintFadeTime = 0.3f;
        Build.Set(lazy, "lagCursor", Build.BlankTexture(16, 16));
        Build.Set(lazy, "brushSpeed", 4f);

        var tools = Build.Rect("Tools", panel, 140, 400, 120, 200);
        var group = Build.Add<ToggleGroup>(tools.gameObject);
        // The last argument selects the highlight marker: the basic brush has none, while the
        // spray can and the steady brush do.
        var basicToggle = ToolToggle("BasicBrushToggle", tools, 460, "Brush", false);
        // The basic brush starts selected. Once all three toggles share one ToggleGroup, switching
        // another one on turns this one off.
        basicToggle.isOn = true;
        var sprayToggle = ToolToggle("SprayBrushToggle", tools, 400, "Spray can", true);
        var lazyToggle = ToolToggle("LazyBrushToggle", tools, 340, "Steady brush", true);
        foreach (var t in new[] { basicToggle, sprayToggle, lazyToggle }) t.group = group;
        Build.Set(painter, "paintBrushToggle", basicToggle);
        Build.Set(painter, "sprayBrushToggle", sprayToggle);
        Build.Set(painter, "lazyBrushToggle", lazyToggle);
        Build.Set(painter, "paintBrushTool", basic);
        Build.Set(painter, "sprayBrushTool", spray);
        Build.Set(painter, "lazyBrushTool", lazy);

        // The palette: each swatch button hands its own Image to the panel.
        var palette = Build.Rect("Palette", panel, 560, 150, 600, 60);
        var colours = new[] { ("Black", Color.black), ("White", Color.white), ("Red", Color.red), ("Yellow", Color.yellow),
            ("Green", Color.green), ("Blue", Color.blue), ("Magenta", new Color(1, 0, 1)), ("Cyan", new Color(0, 1, 1)) };
        // Swatches run left to right in steps of 70 from x 300, so the eighth one, Cyan at index
        // 7, lands at 300 + 7·70 = 790.
        for (int i = 0; i < colours.Length; i++)
        {
            // The button is created with no action; its click listener is added below.
            var b = Build.Button("Color" + colours[i].Item1, palette, null);
            var swatch = b.GetComponent<Image>();
            swatch.color = colours[i].Item2;
            // swatch is declared inside the loop, so each lambda captures its own Image and sends
            // it as the argument of OnColorButtonPressed to the panel's CanvasPainterUI.
            b.onClick.AddListener(() => ui.SendMessage("OnColorButtonPressed", swatch));
            Place(b, 300 + i * 70, 150, colours[i].Item1);
        }

        var sound = Build.Go("ChangeColorSound", panel);
        var cc = Build.Add<ChangeColorSound>(sound);
        // The source is built with the first clip's name, and all three clips go into CCSounds.
        cc.CCAudioSource = Build.Source(sound, "ColorChange1", 0.4f);
        cc.CCSounds = new[] { Build.Clip("ColorChange1", 0.4f), Build.Clip("ColorChange2", 0.4f), Build.Clip("ColorChange3", 0.4f) };

        // Clear, Close and Finish are stacked 60 apart at x 1000, below the brush size slider at y
        // 400.
        Place(Build.SendButton("ClearButton", panel, ui, "OnClearButtonPressed"), 1000, 200, "Clear");
        Place(Build.SendButton("CloseButton", panel, ui, "OnCloseButtonPressed"), 1000, 140, "Close");
        Place(Build.SendButton("FinishButton", panel, ui, "OnFinishButtonPressed"), 1000, 80, "Finish");

        // CanvasPainterUI is wired last, once the painter, the slider and the colour sound all
        // exist.
        Build.Set(ui, "canvasPainter", painter);
        Build.Set(ui, "brushSizeSlider", size);
        Build.Set(ui, "changeColorSound", cc);
        return panel.gameObject;
    }

    // A brush toggle; the extra brushes carry a highlight marker shown when they unlock.
    static Toggle ToolToggle(string name, Transform parent, float y, string caption, bool highlighted)
    {
        var t = Build.Toggle(name, parent);
        t.transform.position = new Vector3(140, y, 0);
        // The caption sits 60 units right of the toggle, on the same row.
        Caption("Label", t.transform, caption, 200, y);
        if (highlighted)
        {
            // A yellow 40×40 square centred on the toggle, made its child so it moves with it.
            var marker = Build.Rect("Highlight", t.transform, 140, y, 40, 40);
            Build.Add<Image>(marker.gameObject).color = Color.yellow;
            // Highlighted goes on the toggle object itself and points at the marker's Image.
            Build.Set(Build.Add<Highlighted>(t.gameObject), "highlightImage", marker.GetComponent<Image>());
            // The marker is hidden from the start.
            marker.gameObject.SetActive(false);
        }
        return t;
    }

    static GameObject GameMenu(Transform root)
    {
        // Inside the 400×400 panel centred at (640, 360), the title sits at y 500 and three
        // buttons follow 60 apart, from 400 down to 280.
        var panel = Build.Rect("GAME_MENU", root, 640, 360, 400, 400);
        var menu = Build.Add<GameMenuUI>(panel.gameObject);
        Build.Add<Image>(panel.gameObject);
        Caption("Title", panel, "Paused", 640, 500);
        Place(Build.SendButton("CloseButton", panel, menu, "OnCloseButtonPressed"), 640, 400, "Resume");
        Place(Build.SendButton("MainMenuButton", panel, menu, "OnMainMenuButtonPressed"), 640, 340, "Main menu");
        Place(Build.SendButton("ExitButton", panel, menu, "OnExitButtonPressed"), 640, 280, "Exit");
        return panel.gameObject;
    }

    static GameObject Inspector(Transform root)
    {
        var panel = Build.Rect("PAINTING_INSPECTOR", root, 640, 360, 600, 500);
        var inspector = Build.Add<PaintingInspectorUI>(panel.gameObject);
        Build.Add<Image>(panel.gameObject);
        var name = Build.Input("NameInput", panel);
        name.transform.position = new Vector3(640, 540, 0);
        // Every edit sends OnNameTextChange with no argument; the new string s is not passed on.
        name.onValueChanged.AddListener(s => inspector.SendMessage("OnNameTextChange"));
        Build.Set(inspector, "nameText", name);
        // Enter confirms the name, as the OK button does.
        Build.Add<OnEnterEvent>(name.gameObject).SendMessegeUpwards = "OnOkButtonPressed";
        Place(Build.SendButton("OkButton", panel, inspector, "OnOkButtonPressed"), 640, 480, "OK");
        // The 30 appears only in the caption text; nothing here ties it to a price.
        Place(Build.SendButton("UpgradeButton", panel, inspector, "OnUpgradeButtonPressed"), 640, 420, "Upgrade frame (30)");
        Place(Build.SendButton("SaveButton", panel, inspector, "OnSaveButtonPressed"), 640, 360, "Save picture");
        Place(Build.SendButton("ScreenshotButton", panel, inspector, "OnSaveScreenshotButtonPressed"), 640, 300, "Share screenshot");
        // Trash calls TrashPainting through a delegate, while the other buttons send messages by
        // name.
        Place(Build.Button("TrashButton", panel, inspector.TrashPainting), 640, 240, "Trash");
        Place(Build.SendButton("CloseButton", panel, inspector, "OnCloseButtonPressed"), 640, 180, "Close");
        return panel.gameObject;
    }

    static GameObject Economy(Transform root)
    {
        var panel = Build.Rect("ECONOMY_OVERVIEW", root, 640, 360, 800, 600);
        var eco = Build.Add<EconomyOverviewUI>(panel.gameObject);
        Build.Add<Image>(panel.gameObject);
        Caption("Title", panel, "Economy", 640, 630);
        Caption("LastWeekHeader", panel, "Last week", 700, 580);
        Caption("CurrentWeekHeader", panel, "This week", 880, 580);
        Build.Set(eco, "defaultFontUsed", new Font("Arial"));
        // Three columns share rows: categories at x 420, last week at 700 and this week at 880.
        // Each column parent is 300 tall and centred at y 400.
        Build.Set(eco, "categoriesParent", Build.Rect("Categories", panel, 420, 400, 260, 300));
        Build.Set(eco, "lastWeekParent", Build.Rect("LastWeek", panel, 700, 400, 160, 300));
        Build.Set(eco, "currentWeekParent", Build.Rect("CurrentWeek", panel, 880, 400, 160, 300));
        Caption("SumLabel", panel, "Sum", 420, 200);
        // The sum and cash fields start empty, while the labels at x 420 are plain captions that
        // are not stored.
        Build.Set(eco, "lastWeekSumField", Caption("LastWeekSum", panel, "", 700, 200));
        Build.Set(eco, "currentWeekSumField", Caption("CurrentWeekSum", panel, "", 880, 200));
        Caption("CashLabel", panel, "Cash", 420, 150);
        // Cash has a single field, in the this-week column at x 880.
        Build.Set(eco, "cashField", Caption("Cash", panel, "", 880, 150));
        Place(Build.SendButton("CloseButton", panel, eco, "OnCloseButtonPressed"), 640, 90, "Close");
        return panel.gameObject;
    }

    static GameObject Credits(Transform root)
    {
        var panel = Build.Rect("CREDITS", root, 640, 360, 1280, 720);
        var credits = Build.Add<CreditsUI>(panel.gameObject);
        // The backdrop is a separate full-size child, created before the texts, so it is drawn
        // beneath them.
        var background = Build.Rect("Background", panel, 640, 360, 1280, 720);
        Build.Set(credits, "background", Build.Add<Image>(background.gameObject));
        Build.Set(credits, "epilogueText", Caption("Epilogue", panel, "", 640, 360));
        // The epilogue starts empty, and the credits line has fixed text.
        Build.Set(credits, "creditsText", Caption("Credits", panel, "Thank you for playing.", 640, 200));
        return panel.gameObject;
    }

    // The critic's review: the painting, the review (overflowing into a second box) and the next-level buttons.
    static GameObject Review(Transform root)
    {
        var panel = Build.Rect("WIN", root, 640, 360, 900, 600);
        var win = Build.Add<WinUI>(panel.gameObject);
        Build.Add<Image>(panel.gameObject);
        Build.Set(win, "titleText", Caption("Title", panel, "", 640, 620));
        var painting = Build.Rect("Painting", panel, 420, 420, 320, 240);
        Build.Set(win, "paintingImage", Build.Add<RawImage>(painting.gameObject));
        // The overflow box is created first so it can be linked as nextBox. Text that overflows
        // the review's 380×240 box continues in the 800×80 strip at y 240.
        var overflow = Build.Rect("ReviewOverflow", panel, 640, 240, 800, 80).gameObject.AddComponent<Text>();
        var review = Build.Rect("Review", panel, 800, 420, 380, 240).gameObject.AddComponent<TextTruncator>();
        review.nextBox = overflow;
        Build.Set(win, "contentText", review);
        // Both next-level buttons, 200 apart at y 120, get no action and an empty caption here.
        Build.Set(win, "firstButton", Place(Build.Button("NextLevelButton", panel, null), 540, 120, ""));
        Build.Set(win, "secondButton", Place(Build.Button("SecondNextLevelButton", panel, null), 740, 120, ""));
        return panel.gameObject;
    }

    // The notification feed at the top right, with its four bubble prefabs kept as hidden children.
    static SpeechBubbleManager Feed(Transform parent)
    {
        // Centred at (1100, 680) and 340×40, the feed spans x 930–1270 and y 660–700, near the top
        // right of the 1280×720 canvas.
        var feed = Build.Rect("Feed", parent, 1100, 680, 340, 40);
        var manager = Build.Add<SpeechBubbleManager>(feed.gameObject);
        Build.Set(manager, "speechBubblePrefab", SpeechBubble(feed));
        Build.Set(manager, "notificationPrefab", Notification(feed));
        Build.Set(manager, "bidPrefab", Bid(feed));
        Build.Set(manager, "billsPrefab", Bills(feed));
        return manager;
    }

    // A bubble prefab: its popup rect (the visible box) sits on the root, as the feed moves it.
    static T Bubble<T>(string name, Transform feed, float height) where T : NotificationInstance
    {
        // Each bubble starts at the feed's position, 320 wide and as tall as its caller asks: 100
        // for speech and notifications, 200 for bids, 140 for bills.
        var rect = Build.Rect(name, feed, feed.position.x, feed.position.y, 320, height);
        Build.Add<Image>(rect.gameObject);
        var bubble = Build.Add<T>(rect.gameObject);
        bubble.popupBubble = rect;
        // This linear curve from (0, 0) to (1, 1) returns its input, for example 0.5 at 0.5.
        Build.Set(bubble, "popupCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        // It is deactivated once set up, so the prefab stays hidden, and the children the callers
        // add later stay inactive with it.
        rect.gameObject.SetActive(false);
        return bubble;
    }

    static Text Line(string name, Transform parent, string text, float dy)
    {
        var t = Build.Label(name, parent, text);
        // The label sits dy above the parent, or below it when dy is negative, measured from where
        // the parent already is.
        t.rectTransform.position = parent.position + new Vector3(0, dy, 0);
        return t;
    }

    static Image Icon(string name, Transform parent, float dx)
    {
        // A 48×48 image, dx to the side of the parent at the same height. At ±130 it lies inside a
        // 320-wide bubble, whose edges are 160 from its centre.
        var r = Build.Rect(name, parent, parent.position.x + dx, parent.position.y, 48, 48);
        return Build.Add<Image>(r.gameObject);
    }

    static SpeechBubbleInstance SpeechBubble(Transform feed)
    {
        var b = Bubble<SpeechBubbleInstance>("SpeechBubble", feed, 100);
        // The world bubble is a 200×80 child at the same point. The author and content lines exist
        // twice, on the bubble and on the world bubble, and are passed in that order.
        var world = Build.Rect("WorldBubble", b.transform, feed.position.x, feed.position.y, 200, 80);
        Build.Set(b, "worldBubble", world);
        Build.Set(b, "authorFields", new[] { Line("Author", b.transform, "", 30), Line("WorldAuthor", world, "", 20) });
        Build.Set(b, "contentBoxes", new[] { Line("Content", b.transform, "", -10), Line("WorldContent", world, "", -10) });
        Build.Set(b, "paintingImage", Build.Add<RawImage>(Build.Rect("Painting", b.transform, feed.position.x + 120, feed.position.y, 60, 45).gameObject));
        Build.Set(b, "authorImage", Icon("Portrait", b.transform, -130));
        return b;
    }

    static InformationInstance Notification(Transform feed)
    {
        var b = Bubble<InformationInstance>("Notification", feed, 100);
        Build.Set(b, "notificationTypeImage", Icon("TypeIcon", b.transform, -130));
        Build.Set(b, "contentContextImage", Icon("ContextImage", b.transform, 130));
        Build.Set(b, "header", Line("Header", b.transform, "", 30));
        Build.Set(b, "content", Line("Content", b.transform, "", -5));
        // The OK button sits 40 below the feed's centre, inside the lower half of the 100-tall
        // bubble.
        var ok = Place(Build.Button("NotificationOkButton", b.transform, null), feed.position.x, feed.position.y - 40, "OK");
        Build.Set(b, "okButton", ok);
        // baseHeight is 60 while the rect is built 100 tall; Bid pairs 160 with 200 in the same
        // way.
        Build.Set(b, "baseHeight", 60f);
        return b;
    }

    static BidInstance Bid(Transform feed)
    {
        var b = Bubble<BidInstance>("Bid", feed, 200);
        Build.Set(b, "portraitImage", Icon("Portrait", b.transform, -130));
        Build.Set(b, "paintingImage", Build.Add<RawImage>(Build.Rect("Painting", b.transform, feed.position.x + 120, feed.position.y, 60, 45).gameObject));
        Build.Set(b, "header", Line("Header", b.transform, "", 70));
        Build.Set(b, "content", Line("Content", b.transform, "", 30));
        // Unlike the other lines, this one starts with the pattern "Offer: {0}€" rather than empty
        // text.
        Build.Set(b, "bid", Line("Bid", b.transform, "Offer: {0}€", -10));
        // Accept and Deny sit 120 apart, 60 below the centre.
        Build.Set(b, "acceptButton", Place(Build.Button("AcceptButton", b.transform, null), feed.position.x - 60, feed.position.y - 60, "Accept"));
        Build.Set(b, "denyButton", Place(Build.Button("DenyButton", b.transform, null), feed.position.x + 60, feed.position.y - 60, "Deny"));
        // A 300×8 bar, 90 below the centre, inside the 200-tall bubble whose edge is at -100. Its
        // Fill child has the same rect and holds the only Image.
        var bar = Build.Rect("ProgressBar", b.transform, feed.position.x, feed.position.y - 90, 300, 8);
        Build.Add<Image>(Build.Rect("Fill", bar, feed.position.x, feed.position.y - 90, 300, 8).gameObject);
        Build.Set(b, "progressBar", Build.Add<ProgressBar>(bar.gameObject));
        b.bidSource = Build.Source(b.gameObject, "BidTicking", 10f);
        Build.Set(b, "baseHeight", 160f);
        return b;
    }

    static BillsInstance Bills(Transform feed)
    {
        // The three text lines sit at +40, 0 and -40 in a 140-tall bubble; no buttons or
        // baseHeight are set for bills.
        var b = Bubble<BillsInstance>("Bills", feed, 140);
        Build.Set(b, "notificationTypeImage", Icon("TypeIcon", b.transform, -130));
        Build.Set(b, "contentContextImage", Icon("ContextImage", b.transform, 130));
        Build.Set(b, "header", Line("Header", b.transform, "", 40));
        Build.Set(b, "balanceText", Line("Balance", b.transform, "", 0));
        Build.Set(b, "moneyLeftText", Line("MoneyLeft", b.transform, "", -40));
        return b;
    }
}
