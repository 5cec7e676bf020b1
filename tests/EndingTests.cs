/*
 * Plays the final ending scene. ReachEnding sets the given ending achievements, records three sold
 * paintings, loads the ending scene, and steps up to 40 s of frames until that scene is active.
 * The tests then follow the credits' fades and texts, the pause menu over them, and the return to
 * the main menu. They also follow the visitors who walk through the gallery, and check that a
 * spawn order naming an unknown agent does not stop the game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using A = SteamIntegration.Achivement;

public class EndingTests : GameTest
{
    /// <summary>
    /// A painting scored with a name alone, added to the player's history as sold.
    /// </summary>
    static void Sold(string name) =>
        Player.Instance.AddHistoricalPainting(Painting.Create(new Mesh(), new Texture2D(8, 6), new PaintingScore { name = name }));

    // The ending with three sold paintings on its eight frames, after the given act-3 endings were reached.
    void ReachEnding(params A[] reached)
    {
        // Each achievement must be set, or the test fails before the scene loads.
        foreach (var a in reached) Assert.True(Player.Instance.steam.SetUserAchievement(a));
        foreach (var n in new[] { "Dawn", "Dusk", "Noon" }) Sold(n);
        SceneTransitioner.LoadScene("ActWin3.1");
        // Steps at most 2400 frames, stopping as soon as the ending scene is active.
        for (int i = 0; i < 60 * 40 && SceneManager.GetActiveScene().name != "ActWin3.1"; i++) EngineHost.Step(1 / 60f);
        EngineHost.Run(0.1f);
    }

    /// <summary>
    /// Reads through the game's store wrapper, not the raw stats.
    /// </summary>
    static bool Achieved(A a) => Player.Instance.steam.GetUserAchievement(a, out var got) && got;

    [Fact]
    public void TheEndingPlaysOverTheSoldPaintingsAndReturnsToTheMainMenu()
    {
        ReachEnding(A.CompleteAct3_1, A.CompleteAct3_2, A.CompleteAct3_3, A.CompleteAct3_4);
        // With all four act-3 endings set, reaching this ending also unlocks the all-endings
        // achievement.
        Assert.True(Achieved(A.DiscoverAllEndings));
        var frames = Object.FindObjectsOfType<InteractablePainting>();
        // The three sold paintings hang in the frames; sorting ignores which frame holds which.
        Assert.Equal(new[] { "Dawn", "Dusk", "Noon" }, frames.Where(f => f.container.hasPainting).Select(f => f.container.GetPainting().score.name).OrderBy(n => n));
        // The other five of the eight frames are empty and locked.
        Assert.Equal(5, frames.Count(f => !f.container.hasPainting && f.isLocked));

        var background = UISystem.instance.GetPanel<CreditsUI>(UISystem.Panel.CREDITS, true).transform.Find("Background").GetComponent<Image>();
        // The background is still fading in when the scene starts and is fully opaque after 2.5 s.
        Assert.InRange(background.canvasRenderer.GetAlpha(), 0.05f, 0.5f);
        EngineHost.Run(2.5f);
        Assert.Equal(1f, background.canvasRenderer.GetAlpha());
        var screen = Screen();
        Assert.Contains("text Epilogue: You painted less and less", screen);
        Assert.DoesNotContain("Thank you for playing.", screen);
        // The trip's white fades in over the gallery.
        var white = GameObject.Find("WhiteScreen").GetComponent<Image>();
        // The visible alpha is the colour's alpha times the renderer's alpha, and it is still low
        // while fading in.
        Assert.InRange(white.color.a * white.canvasRenderer.GetAlpha(), 0.05f, 0.3f);

        // Escape pauses the game with the epilogue still on screen, and a second Escape resumes
        // it.
        Do("down Cancel", "up Cancel");
        Assert.Contains("text Title: Paused", Screen());
        Assert.Contains("text Epilogue: You painted less and less", Screen());
        Do("down Cancel", "up Cancel");
        Assert.DoesNotContain("Paused", Screen());
        // Visitors have been spawned by this point in the ending.
        Assert.NotEmpty(Object.FindObjectsOfType<EndGameAgentController>());

        // The second epilogue text and then the credits follow at 6 s steps.
        EngineHost.Run(6);
        Assert.Contains("text Epilogue: Your empty canvases hang in every museum.", Screen());
        EngineHost.Run(6);
        Assert.Contains("text Credits: Thank you for playing.", Screen());

        // The return to the main menu begins after the credits; Escape while the curtains close opens no menu over it.
        for (int i = 0; i < 60 * 40 && UISystem.instance.panelStates != UISystem.Panel.BASE; i++) EngineHost.Step(1 / 60f);
        // Escape is pressed once the panels are back to base, while the return to the main menu is
        // under way.
        Do("down Cancel", "up Cancel");
        for (int i = 0; i < 60 * 40 && SceneManager.GetActiveScene().name != "main"; i++) EngineHost.Step(1 / 60f);
        EngineHost.Run(2);
        // Waits up to 40 s of frames plus two more seconds for the main scene.
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        screen = Screen();
        Assert.DoesNotContain("Paused", screen);
        Assert.Contains("button StartButton", screen);
    }

    [Fact]
    public void VisitorsLookAtTheFreePaintingsAndLeaveThroughTheExit()
    {
        ReachEnding(A.CompleteAct3_1, A.CompleteAct3_2, A.CompleteAct3_3);
        // Three of the four act-3 endings are not enough to unlock all endings.
        Assert.False(Achieved(A.DiscoverAllEndings));
        // The gallery stays: the credits' return to the main menu is not the point here.
        Find<EndGameSequencer>().StopAllCoroutines();

        var exit = Find<Exit>();
        // The path's first point is the street, where leaving visitors must end up.
        var street = Find<NavPath>().path[0].position;
        var frames = Object.FindObjectsOfType<InteractablePainting>();
        // The first visitor walks in by hand along the path, its navigation agent off.
        for (int f = 0; f < 60 * 20 && !exit.locked; f++) EngineHost.Step(1 / 60f);
        // At least one visitor is moving with its navigation agent off.
        Assert.Contains(Object.FindObjectsOfType<EndGameAgentController>(), v => !v.GetComponent<NavMeshAgent>().enabled);
        var last = new Dictionary<EndGameAgentController, Vector3>();
        var lookedAt = new HashSet<InteractablePainting>();
        // A hung painting counts as looked at while it is locked; freedAgain records one that
        // unlocked after that, and emptyStayLocked that no empty frame ever unlocked.
        bool freedAgain = false, emptyStayLocked = true;
        int left = 0, gateTaken = 0;
        bool gate = false;
        for (int f = 0; f < 60 * 240 && left < 2; f++)
        {
            EngineHost.Step(1 / 60f);
            foreach (var p in frames.Where(p => p.container.hasPainting))
                if (p.isLocked) lookedAt.Add(p);
                else freedAgain |= lookedAt.Contains(p);
            emptyStayLocked &= frames.All(p => p.container.hasPainting || p.isLocked);
            // Counts each change of the exit from free to locked, so two or more means separate
            // passages through it.
            if (exit.locked && !gate) gateTaken++;
            gate = exit.locked;
            // A visitor destroyed since the last frame must have last stood within 0.5 of the
            // street point.
            foreach (var gone in last.Keys.Where(v => v == null).ToList())
            {
                Assert.InRange(Vector3.Distance(last[gone], street), 0, 0.5f);
                last.Remove(gone);
                left++;
            }
            // Positions are stored every frame so that a destroyed visitor's last place is known.
            foreach (var v in Object.FindObjectsOfType<EndGameAgentController>()) last[v] = v.transform.position;
        }
        Assert.True(left >= 1, "no visitor left");
        Assert.True(freedAgain, "no painting looked at and freed again");
        Assert.True(emptyStayLocked);
        Assert.True(gateTaken >= 2);
    }

    [Fact]
    public void ASpawnOrderNamingNoStoredAgentSpawnsNobodyAndTheGameGoesOn()
    {
        ReachEnding();
        // Sets the spawner's agentSpawnOrder member to a single name that no stored agent has.
        Build.Set(Find<EndGameAgentSpawner>(), "agentSpawnOrder", new[] { "Customer.Nobody" });
        // Runs on a worker task so that a spawner looping without yielding hangs only the task,
        // and the 30 s wait then fails.
        var frames = Task.Run(() => EngineHost.Run(5));
        Assert.True(frames.Wait(System.TimeSpan.FromSeconds(30)), "the spawner never yields");
        // The unknown name spawns no visitor.
        Assert.Empty(Object.FindObjectsOfType<EndGameAgentController>());
    }
}
