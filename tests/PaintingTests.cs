/*
 * Exercises painting inside a running act: walking and starting interactions by clicks, a full
 * easel session, the painting inspector, where brush and spray strokes may start, the lazy brush's
 * lag, and which slots customers pick. ActTest gives each test a fresh game and helpers to hang
 * ready-made paintings, click screen points and drag strokes. Stroke counts come from the
 * painter's stroke record. Fixed screen points stand for objects: 390,310 opens the easel and
 * 640,660 the first slot's painting.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using A = SteamIntegration.Achivement;

// A game started into "Act1.1", past its slow-motion transition and the player's first ten game minutes.
public abstract class ActTest : GameTest
{
    /// <summary>
    /// xUnit builds a new instance per test, so this constructor gives every derived test its own
    /// new game.
    /// </summary>
    protected ActTest() => NewGame();

    protected Transform PlayerBody => GameObject.FindGameObjectWithTag("Player").transform;
    protected static InteractablePainting Slot(int i) => Find<PaintingSlotIndexer>().containers[i];
    /// <summary>
    /// The flag false also returns the easel panel when it is not on top, so the painter is
    /// reachable outside an easel session.
    /// </summary>
    protected static CanvasPainter Painter => UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).painter;

    protected void Click(int x, int y, float then = 0) { Do($"mouse {x} {y}", "down Fire1", "up Fire1"); EngineHost.Run(then); }

    /// <summary>
    /// The value asserted is the out parameter; the call's return value is not used.
    /// </summary>
    protected static bool Achieved(A a) { Player.Instance.steam.GetUserAchievement(a, out bool got); return got; }

    protected static Painting Hang(int slot, string name, Color color, bool evaluated = true)
    {
        var tex = new Texture2D(4, 4);
        tex.SetPixels(Enumerable.Repeat(color, 16).ToArray());
        var mesh = new Mesh();
        // An unevaluated painting gets no score, which the customer test relies on for a painting
        // customers skip.
        var p = evaluated ? Painting.Create(mesh, tex, new PaintingScore { name = name, valid = true }) : Painting.Create(mesh);
        Slot(slot).container.PutPainting(p);
        return p;
    }

    // Presses at the first point, drags through the others a frame each, releases; returns the strokes recorded.
    protected int Stroke(params (int x, int y)[] points)
    {
        Do($"mouse {points[0].x} {points[0].y}", "down Fire1");
        foreach (var p in points.Skip(1)) Do($"mouse {p.x} {p.y}");
        Do("up Fire1");
        // nStrokes is the painting's running total, not this stroke alone: successive calls in one
        // test return 1, then 2.
        return Painter.ReadStrokeRecord().CalculateResults().nStrokes;
    }
}

public class PaintingTests : ActTest
{
    /// <summary>
    /// Distance on the floor plane only, so the body's height does not affect the check.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));

    [Fact]
    public void ClicksWalkTheFloorHighlightAndStartInteractionsButNotLockedOnes()
    {
        var easel = Find<InteractableEasel>();
        var outline = easel.GetComponentInChildren<MeshRenderer>().material;
        // A click on empty floor at 900,400 walks the player to near (2.6, 0.4) within two
        // seconds.
        Click(900, 400, 2);
        Assert.True(Flat(PlayerBody.position, new Vector3(2.6f, 0, 0.4f)) < 0.05f);
        Vector3 there = PlayerBody.position;

        // A locked easel gets no hover outline, and clicking it neither moves the player nor opens
        // a panel.
        easel.isLocked = true;
        Do("mouse 390 310");
        Click(390, 310, 1);
        Assert.Equal(0f, outline.GetFloat("_OutlineWidthBooster2000"));
        Assert.Equal(there, PlayerBody.position);
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);

        easel.isLocked = false;
        // Moving off and back onto the easel triggers the hover again so the outline reappears.
        Do("mouse 900 400", "mouse 390 310");
        EngineHost.Run(0.5f);
        Assert.True(outline.GetFloat("_OutlineWidthBooster2000") > 0.5f);
        Click(390, 310, 4);
        Assert.True(Flat(PlayerBody.position, new Vector3(-2.5f, 0, -1.4f)) < 0.01f);
        Assert.True(Quaternion.Angle(PlayerBody.rotation, Quaternion.identity) < 1);
        Assert.Equal(UISystem.Panel.EASEL, UISystem.instance.panelStates);
        Assert.True(Vector3.Distance(CameraController.main.transform.position, easel.camLookPoint.position) < 0.01f);
        // Once the easel is in use the outline width is back to 0, compared to one decimal place.
        Assert.Equal(0f, outline.GetFloat("_OutlineWidthBooster2000"), 1);
    }

    [Fact]
    public void AnEaselSessionPaintsKeepsAndFinishesThePaintingWhichIsHungAndStartsTheCustomers()
    {
        var easel = Find<InteractableEasel>();
        Click(390, 310, 4);
        Assert.Contains("button FinishButton", Screen());
        Painting painting = easel.painting;

        // The slider sets 12 and three scroll steps add 3, giving the brush size of 15.
        Do("click ColorRed", "slider BrushSize 12", "scroll 3");
        Assert.Equal(Color.red, Painter.color.Value);
        Assert.Equal(15f, Painter.brushSize.Value);
        Assert.True(Find<ChangeColorSound>().CCAudioSource.isPlaying);
        // Four points in one press make one stroke; Clear removes the strokes, but colorsUsed
        // still holds red.
        Assert.Equal(1, Stroke((400, 300), (450, 320), (500, 340), (560, 380)));
        Do("click ClearButton");
        Assert.Equal(0, Painter.ReadStrokeRecord().CalculateResults().nStrokes);
        Assert.Equal(new[] { Color.red }, painting.colorsUsed);
        Do("click ColorBlue");
        Assert.Equal(1, Stroke((400, 500), (450, 480), (500, 460)));

        // Closing keeps the painting: the camera returns to (0, 10, 0), a save is written, and
        // reopening shows the same painting with its one blue stroke.
        Do("click CloseButton");
        EngineHost.Run(2);
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);
        Assert.Equal(new Vector3(0, 10, 0), CameraController.main.transform.position);
        Assert.True(File.Exists(Player.SaveFilePath));
        Click(390, 310, 2);
        Assert.Same(painting, easel.painting);
        Assert.Equal(1, Painter.ReadStrokeRecord().CalculateResults().nStrokes);

        Do("click FinishButton");
        Assert.Null(easel.painting);
        Assert.Same(painting, Slot(0).container.GetPainting());
        // score.valid is polled with real sleeps, not engine steps, for up to 100 × 20 ms = 2 s.
        for (int i = 0; i < 100 && !painting.score.valid; i++) System.Threading.Thread.Sleep(20);
        Assert.True(painting.score.valid);
        // basePrice is timeSpent / 1.5, brushStrokes is 1/50 for the one remaining stroke, and
        // both colours are kept in the order used.
        Assert.Equal(painting.timeSpent / 1.5f, painting.score.basePrice, 3);
        Assert.Equal(1f / 50, painting.score.brushStrokes);
        Assert.Equal(new[] { Color.red, Color.blue }, painting.colorsUsed);
        EngineHost.Run(4);
        Assert.Equal(Slot(0).interactionPoint, PlayerBody.position);
        Assert.NotNull(Find<AICustomerController>());
    }

    [Fact]
    public void TheInspectorRenamesUpgradesSavesSharesTrashesAndFreesTheSlot()
    {
        var painting = Hang(0, "Dawn", Color.red);
        // Customer spawning is stopped so no customer takes slot 0 during the inspector session.
        Find<AgentSpawner>().StopAllCoroutines();

        Click(640, 660, 3);
        Assert.Equal(UISystem.Panel.PAINTING_INSPECTOR, UISystem.instance.panelStates);
        Assert.Contains("input NameInput \"Dawn\"", Screen());
        Assert.False(Slot(0).IsInteractable());
        // The upgrade costs 30 and swaps Frame0 for Frame1; Save writes Dawn.png under the old
        // name because the rename is typed later in the same chain.
        Do("click UpgradeButton", "click SaveButton", "click ScreenshotButton", "type NameInput Dusk", "click OkButton");
        Assert.Equal(-30, Player.Instance.economy.PlayerBudget.budgetItems["Upgrades"].Single().amount);
        Assert.True(Slot(0).transform.Find("Frame1").gameObject.activeSelf);
        Assert.False(Slot(0).transform.Find("Frame0").gameObject.activeSelf);
        Assert.True(File.Exists(Path.Combine(persistent, "paintings", "Dawn.png")));
        Assert.Single(Directory.GetFiles(Path.Combine(persistent, "screenshots"), "*.png"));
        Assert.Equal("Dusk", painting.name);
        Assert.Equal("Dusk", painting.score.name);
        Assert.True(Slot(0).IsInteractable());

        // A session closed with Close leaves the slot usable; the next one trashes the painting
        // and frees the slot.
        EngineHost.Run(1);
        Click(640, 660, 2);
        Do("click CloseButton");
        Assert.True(Slot(0).IsInteractable());
        EngineHost.Run(1);
        Click(640, 660, 2);
        Do("click TrashButton");
        EngineHost.Run(0.1f);
        Assert.False(Slot(0).container.hasPainting);
        // Unity's overloaded == is true for a destroyed object, so this checks the painting itself
        // was destroyed.
        Assert.True(painting == null);
        Assert.True(Achieved(A.PaintingTrashed));
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);
    }

    [Fact]
    public void TheBrushPaintsOnlyOnceInsideTheCanvasAndTheSprayOnlyStartsInside()
    {
        Click(390, 310, 4);
        // Canvas: screen x 320..800, y 220..580; brush size 9 makes a border to 311 and 589.
        Assert.Equal(0, Stroke((315, 300), (315, 400), (315, 500)));
        Assert.Equal(0, Stroke((200, 300), (250, 400), (300, 500)));
        Assert.Equal(1, Stroke((400, 300), (450, 320), (315, 340), (315, 400)));
        // A brush without its painting sound still paints.
        Find<BasicBrushTool>().paintingSound = null;
        Assert.Equal(2, Stroke((400, 300), (450, 320), (500, 340)));

        // Once the spray is on, its stroke from 200 does not start, so the total stays 2; one that
        // starts inside makes it 3.
        Painter.EnableSprayTool();
        Do("toggle SprayBrushToggle");
        EngineHost.Run(0.1f);
        Assert.True(Achieved(A.SprayCanUsed));
        Assert.Equal(2, Stroke((200, 300), (400, 300), (450, 350)));
        Assert.Equal(3, Stroke((400, 300), (450, 320), (500, 340)));
    }

    [Fact]
    public void TheSteadyBrushLagsBehindTheMouse()
    {
        Click(390, 310, 4);
        Painter.EnableSprayTool();
        Painter.EnableLazyBrushTool();
        Do("toggle SprayBrushToggle", "toggle LazyBrushToggle");
        EngineHost.Run(0.1f);
        Assert.True(Achieved(A.SteadyPenUsed));
        // The spray can, put down, no longer follows the brush size.
        int mark = log.ToString().Length;
        Do("slider BrushSize 20");
        // No 'Ratio' line is logged after the slider change.
        Assert.DoesNotContain("Ratio", log.ToString().Substring(mark));
        var lag = (RectTransform)Painter.transform.Find("LazyBrushTool_DrawImage");
        // Mid-drag, the lag image sits between press and mouse. On release it is at (280, 180),
        // the last mouse point 600,400 minus the canvas corner 320,220.
        Do("mouse 400 300", "down Fire1", "mouse 600 400");
        Assert.InRange(lag.anchoredPosition.x, 81f, 200f);
        Assert.InRange(lag.anchoredPosition.y, 81f, 150f);
        Do("up Fire1");
        Assert.Equal(new Vector2(280, 180), lag.anchoredPosition);
    }

    [Fact]
    public void CustomersLookOnlyAtEvaluatedPaintingsInSlotsNobodyIsUsing()
    {
        Hang(0, "Seen", Color.red);
        EngineHost.Run(0.1f);
        var customer = Find<AICustomerController>();
        Hang(1, null, Color.white, evaluated: false);
        var look = typeof(AICustomerController).GetMethod("GetPainting", BindingFlags.NonPublic | BindingFlags.Instance);

        // GetPainting is private and called through reflection. SendMessage marks the slot busy,
        // then free. After slot 0 is returned once, the next call returns null: it is not offered
        // again, and the unevaluated slot 1 never is.
        Slot(0).SendMessage("OnAgentBeginInteract");
        Assert.Null(look.Invoke(customer, null));
        Slot(0).SendMessage("OnAgentEndInteract");
        Assert.Same(Slot(0).transform, look.Invoke(customer, null));
        Assert.Null(look.Invoke(customer, null));
    }
}
