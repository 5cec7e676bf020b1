/*
 * Checks the save round trip. An act-two state with money, fame, hung and historical paintings, an
 * easel painting with strokes, an unlocked tool and a fired hint is saved through the pause menu.
 * After a restart, Continue brings it all back. A confirmed new game discards it, and a file of
 * junk bytes is replaced by a fresh save, read back with BinaryFormatter as SaveData.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using F = AICustomerPersona.Faction;

public class SaveTests : GameTest
{
    /// <summary>
    /// An 8 × 6 texture of one colour; 48 = 8 × 6 pixels.
    /// </summary>
    static Texture2D Tex(Color c)
    {
        var t = new Texture2D(8, 6);
        t.SetPixels(Enumerable.Repeat(c, 48).ToArray());
        t.Apply();
        return t;
    }

    static Painting Art(string name, Color c) => Painting.Create(new Mesh(), Tex(c), new PaintingScore { name = name, basePrice = 7 });

    static CanvasPainter Painter => UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).painter;

    // Act 2.1 with two paintings hung on slots 1 and 3, one sold, a painting with two strokes on the easel,
    // the spray can unlocked and a fired hint; then saved as the pause menu saves.
    void PlayAct2AndSave()
    {
        Do("click StartButton");
        WaitForScene("Act1.1");
        SceneTransitioner.LoadScene("Act2.1");
        WaitForScene("Act2.1");
        var player = Player.Instance;
        player.AddFame(F.Minimalist, 0.3f);
        player.economy.money = 123;
        var slots = Find<PaintingSlotIndexer>().containers;
        slots[1].container.PutPainting(Art("Moon", Color.blue));
        slots[3].container.PutPainting(Art("Noon", Color.red));
        // Kept in history rather than hung, standing for the sold painting.
        player.AddHistoricalPainting(Art("Dawn", Color.green));
        var easel = Find<InteractableEasel>();
        easel.StartNewPainting();
        var strokes = new StrokeRecorder();
        // -1 ends a stroke: 0, 20, 40 form one stroke and 0, 30 a second that ends after the loop,
        // giving the two strokes checked after loading.
        foreach (var x in new[] { 0f, 20, 40, -1, 0, 30 })
            if (x < 0) strokes.DumpStroke(); else strokes.UpdateStroke(new Vector3(x, 0, 0));
        strokes.DumpStroke();
        Painter.NewPainting(easel.painting.GetComponent<MeshRenderer>(), Tex(Color.yellow), strokes);
        Painter.EnableSprayTool(false);
        ProgressionTutorials.Instance.SetHints(new[] { new SingleFireNotification { name = "Easel", fired = true } });
        // Cancel opens the pause menu, which writes the save; the second of engine time lets it
        // finish.
        Do("down Cancel", "up Cancel");
        EngineHost.Run(1);
    }

    [Fact]
    public void ContinueAfterARestartBringsBackTheSavedAct()
    {
        PlayAct2AndSave();
        Restart();
        Assert.Contains("button ContinueButton\n", Screen().Replace("\r", ""));
        Do("click ContinueButton");
        WaitForScene("Act2.1");

        var player = Player.Instance;
        Assert.Equal(123, player.economy.money);
        Assert.Equal(0.3f, player.GetFame(F.Minimalist), 3);
        var slots = Find<PaintingSlotIndexer>().containers.Select(s => s.container).ToArray();
        // Slot layout comes back exactly: only slots 1 and 3 of the six are filled.
        Assert.Equal(new[] { false, true, false, true, false, false }, slots.Select(c => c.hasPainting));
        Assert.Equal("Moon", slots[1].GetPainting().score.name);
        Assert.Equal("Noon", slots[3].GetPainting().score.name);
        Assert.Equal(Color.red, slots[3].GetPainting().source.GetPixel(2, 2));
        Assert.Equal(new[] { "Dawn" }, player.GetHistoricalPaintings().Select(p => p.score.name));
        Assert.NotNull(Find<InteractableEasel>().painting);
        Assert.Equal(2, Painter.ReadStrokeRecord().CalculateResults().nStrokes);
        // The yellow pixel comes from the texture given to the painter, so the canvas image is
        // restored as well as the strokes.
        Assert.Equal(Color.yellow, Painter.GetCanvasCopy().GetPixel(100, 100));
        Assert.True(Painter.IsSprayBrushEnabled);
        Assert.True(ProgressionTutorials.Instance.HintData.Single(h => h.name == "Easel").fired);
    }

    [Fact]
    public void NewGameOverASaveStartsClean()
    {
        PlayAct2AndSave();
        Do("click MainMenuButton");
        WaitForScene("main");
        Do("click StartButton");
        Assert.Contains("button ConfirmStartButton", Screen());
        Do("click ConfirmStartButton");
        WaitForScene("Act1.1");

        var player = Player.Instance;
        // A confirmed start resets each saved part listed above to its starting value.
        Assert.Equal(player.economy.StartMoney, player.economy.money);
        Assert.Equal(0f, player.GetFame(F.Minimalist));
        Assert.DoesNotContain(Find<PaintingSlotIndexer>().containers, s => s.container.hasPainting);
        Assert.Null(Find<InteractableEasel>().painting);
        Assert.False(Painter.IsSprayBrushEnabled || Painter.IsLazyBrushEnabled);
        Assert.Empty(ProgressionTutorials.Instance.HintData);
        Assert.Empty(player.GetHistoricalPaintings());
    }

    [Fact]
    public void ADamagedSaveIsReplacedByAFreshOne()
    {
        // Eight bytes that are no valid save: Continue stays unusable, and the file is overwritten
        // with a save that cannot be continued and names Act1.1.
        File.WriteAllBytes(Player.SaveFilePath, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 });
        Restart();
        Assert.Contains("button ContinueButton (not interactable)", Screen());
        using (var file = File.OpenRead(Player.SaveFilePath))
        {
            var fresh = (SaveData)new BinaryFormatter().Deserialize(file);
            Assert.False(fresh.CanContinue);
            Assert.Equal("Act1.1", fresh.sceneName);
        }
    }
}
