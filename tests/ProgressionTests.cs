/*
 * Follows the progression rules. These are the timed tutorial hint, tools unlocked once each by
 * faction fame, and the critic who waits for a free painting and opens the next act. They also
 * cover the act-three euphoria leading to the win scene and the lose scene when money goes
 * negative. Helpers load acts directly and make a real player painting through scripted input.
 * They also count exact log lines after a mark, so only lines from a given step count.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;
using F = AICustomerPersona.Faction;

public class ProgressionTests : GameTest
{
    static Player Player => Player.Instance;
    static CanvasPainter Painter => UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).painter;
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// True only when the call succeeds and the achievement is set.
    /// </summary>
    static bool Achieved(string name) => SteamUserStats.GetAchievement(name, out var got) && got;

    /// <summary>
    /// Matches whole log lines, allowing an optional \r before the line end; from skips log text
    /// written before a mark.
    /// </summary>
    int Count(string line, int from = 0) => Regex.Matches(log.ToString().Substring(from), "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    void LoadAct(string act)
    {
        SceneTransitioner.LoadScene(act);
        WaitForScene(act);
    }

    // A player's painting: a stroke at the easel, finished, named and hung; waits for its evaluation.
    InteractablePainting HangPainting(string title)
    {
        // Opens the easel and waits 6 s before drawing, drags one stroke, finishes, then names the
        // painting in the inspector that follows.
        Do("mouse 390 310", "down Fire1", "up Fire1", "wait 6", "mouse 500 400", "down Fire1", "mouse 560 440", "wait 0.3",
            "mouse 600 420", "up Fire1", "click FinishButton", "wait 3", "type NameInput " + title, "click OkButton", "wait 1");
        // Single() needs exactly one filled slot, so the act must have no other painting hung.
        var slot = UnityEngine.Object.FindObjectsOfType<InteractablePainting>().Single(p => p.container.hasPainting);
        // Waits up to 60 × 0.5 = 30 simulated seconds for the evaluation.
        for (int i = 0; i < 60 && !slot.container.GetPainting().score.valid; i++) EngineHost.Run(0.5f);
        Assert.True(slot.container.GetPainting().score.valid);
        return slot;
    }

    [Fact]
    public void IntroductionTipThenSprayAndSteadyBrushAtTheirFameEachOnce()
    {
        NewGame();
        Assert.DoesNotContain("Click the easel to start painting.", Screen());
        EngineHost.Run(14); // one game hour is 12.5 s
        Assert.Contains("text Content: Click the easel to start painting.", Screen());

        // The spray can: a listed faction (Hipster, Mats, Punk) at 0.2; an unlisted one does nothing.
        Player.AddFame(F.Aristocrat, 0.5f);
        Player.AddFame(F.Hipster, 0.1f);
        // Hipster 0.1 + 0.1 reaches 0.2 on the second call; the later Hipster and Punk fame adds
        // no second "Unlock!" line.
        Assert.False(Painter.IsSprayBrushEnabled);
        Player.AddFame(F.Hipster, 0.1f);
        Assert.True(Painter.IsSprayBrushEnabled);
        Player.AddFame(F.Hipster, 0.05f);
        Player.AddFame(F.Punk, 0.2f);
        EngineHost.Run(1);
        Assert.Equal(1, Count("Unlock!"));
        Assert.Contains("text Header: Tool Unlocked", Screen());
        Assert.False(Painter.IsLazyBrushEnabled);

        // The steady brush in act 2: a listed faction (Mats, Minimalist, Designer) at 0.2, its notice after three seconds.
        LoadAct("Act2.1");
        Player.AddFame(F.Minimalist, 0.05f);
        Assert.False(Painter.IsLazyBrushEnabled);
        // Minimalist at 0.05 stays short of 0.2; Designer at 0.3 unlocks at once, and the notice
        // shows within 4 s.
        Player.AddFame(F.Designer, 0.3f);
        Assert.True(Painter.IsLazyBrushEnabled);
        EngineHost.Run(4);
        Assert.Contains("text Header: Tool Unlocked", Screen());
        EngineHost.Run(14);
        // Both are unlocked now: no fame in the act brings a tool notice again.
        int mark = log.ToString().Length;
        Player.AddFame(F.Mats, 0.3f);
        EngineHost.Run(4);
        Assert.Equal(0, Count("Unlock!", mark));
        Assert.DoesNotContain("Tool Unlocked", Screen());
    }

    [Fact]
    public void CriticWaitsForAFreePaintingReviewsItAndItsButtonsFollowTheirCriteria()
    {
        NewGame();
        var slot = HangPainting("Sunrise");
        // A customer judging the painting may buy it: the critic must not come for it meanwhile.
        for (int i = 0; i < 240 && slot.IsInteractable(); i++) EngineHost.Run(0.25f);
        Assert.False(slot.IsInteractable());
        Player.AddFame(F.Mats, 0.3f);
        EngineHost.Run(0.5f);
        Assert.Null(Find<ProgressionAgentController>());

        ProgressionAgentController critic = null;
        // Another 60 s for the critic, who must target that same slot once it is free.
        for (int i = 0; i < 240 && (critic = Find<ProgressionAgentController>()) == null; i++) EngineHost.Run(0.25f);
        Assert.Same(slot, critic.target);
        // The act holds: day paused, interactables locked, customers idle.
        Assert.True(DayCycle.instance.paused);
        Assert.True(slot.isLocked && Find<InteractableEasel>().isLocked);
        Assert.All(UnityEngine.Object.FindObjectsOfType<AICustomerController>(), c => Assert.True(c.stayIdle));

        string feed = "";
        // Gathers every screen until the WIN flag is set, since the critic's lines appear before
        // then.
        for (int i = 0; i < 240 && !UISystem.instance.panelStates.HasFlag(UISystem.Panel.WIN); i++)
        {
            EngineHost.Run(0.5f);
            feed += Screen();
        }
        Assert.Contains("text Author: The Critic", feed);
        Assert.Contains("text Content: Hmm. I see.", feed);
        Assert.Null(Find<ProgressionAgentController>());
        Assert.False(DayCycle.instance.paused);
        Assert.All(UnityEngine.Object.FindObjectsOfType<AgentInteractable>(), a => Assert.False(a.isLocked));
        Assert.All(UnityEngine.Object.FindObjectsOfType<AICustomerController>(), c => Assert.False(c.stayIdle));
        Assert.True(Achieved("Act_1_Win"));

        // The review: Critic.lua's line on the painting's score, and the first way on (Mats) only.
        var screen = Screen();
        // The review is the log line right after "A modest evaluation"; it must name the painting
        // and appear as the Review text.
        var line = Regex.Match(log.ToString(), "A modest evaluation\r?\n(.*)\r?\n").Groups[1].Value;
        Assert.Contains("'Sunrise'", line);
        Assert.Contains("text Review: " + line, screen);
        Assert.Contains("text Title: The critic's review", screen);
        // The newline checks the button shows without "(not interactable)"; the second way on only
        // becomes usable after the Punk fame.
        Assert.Contains("button NextLevelButton\n", screen);
        Assert.Contains("text NextLevelButton/Text: Follow the Mats", screen);
        Assert.Contains("button SecondNextLevelButton (not interactable)", screen);
        Player.AddFame(F.Punk, 0.3f);
        EngineHost.Run(0.1f);
        Assert.Contains("button SecondNextLevelButton\n", Screen());

        Do("click SecondNextLevelButton");
        string card = "";
        // Gathers screens while the next act loads, so the Act II title card is caught.
        for (int i = 0; i < 40 && Scene != "Act2.2"; i++) { EngineHost.Run(1); card += Screen(); }
        Assert.Contains("text Title: Act II", card);
        Assert.Contains("text Subtitle: With the Punks", card);
        Assert.Equal("Act2.2", Scene);
    }

    [Fact]
    public void FamePastTheTargetInActThreeStartsTheEuphoriaThenTheWinScene()
    {
        NewGame();
        LoadAct("Act3.1");
        var bloom = CameraController.main.GetComponent<Bloom>();
        var colour = CameraController.main.GetComponent<ColorCorrectionCurves>();
        var tripper = UISystem.instance.GetComponentInChildren<AudioTripController>();
        // Minimalist 0.9 and Designer 0.95 start nothing; a further 0.05 Minimalist, making 0.95,
        // starts it once.
        Player.AddFame(F.Minimalist, 0.9f);
        Player.AddFame(F.Designer, 0.95f);
        EngineHost.Run(1);
        Assert.Equal(0, Count("Warning: Wackyness initiated"));

        Player.AddFame(F.Minimalist, 0.05f);
        EngineHost.Run(10);
        Assert.Equal(1, Count("Warning: Wackyness initiated"));
        Assert.True(Achieved("Reach_Act3EndSequence"));
        Assert.Same(tripper.tripShot, tripper.tripShot.audioMixer.currentSnapshot);
        // Mid-effect, bloom and saturation lie between their start and end values; after 11 s more
        // they settle at 3 and 0.2.
        Assert.InRange(bloom.bloomIntensity, 1f, 2.3f);
        Assert.InRange(colour.saturation, 0.4f, 0.9f);
        EngineHost.Run(11);
        Assert.Equal(3f, bloom.bloomIntensity, 2);
        Assert.Equal(0.2f, colour.saturation, 2);
        EngineHost.Run(5);
        Assert.Equal("Act3.1", Scene); // fame is not full yet
        // Minimalist at 0.96 still keeps the act; at 1.01 the win scene loads.
        Player.AddFame(F.Minimalist, 0.01f);
        EngineHost.Run(5);
        Assert.Equal(0, Count("Waiting for player to finish painting"));

        Player.AddFame(F.Minimalist, 0.05f);
        WaitForScene("ActWin3.1");
        Assert.True(Achieved("Act_3_1_Win"));
    }

    [Fact]
    public void ACameraWithoutColourCorrectionStillReachesTheWinScene()
    {
        NewGame();
        LoadAct("Act3.1");
        // With the colour correction removed, full fame must still reach the win scene.
        UnityEngine.Object.Destroy(CameraController.main.GetComponent<ColorCorrectionCurves>());
        EngineHost.Run(0.1f);
        Player.AddFame(F.Minimalist, 1f);
        EngineHost.Run(21);
        WaitForScene("ActWin3.1");
    }

    [Theory]
    [InlineData("Act1.1")]
    [InlineData("Act3.1")]
    public void BrokeLoadsTheLoseSceneOnceWhichClearsTheSaveAndQuits(string act)
    {
        NewGame();
        if (act != Scene) LoadAct(act);
        Assert.True(Player.CanContinueGame());
        int mark = log.ToString().Length;
        // Money reaches 0 and then -40 with no frame between, yet the lose scene must load once.
        Player.economy.money = 1;
        EngineHost.Run(0.1f);
        Player.economy.money = 0;
        Player.economy.money = -40;
        WaitForScene("ActLoseBroke");
        // One scene load: the audience hushes once, as the curtains open on it.
        Assert.Equal(1, Count("AudienceController: Telling audience to be quiet", mark));
        // Losing clears the save, so the game cannot be continued, and Exit quits.
        Assert.False(Player.CanContinueGame());
        Assert.Contains("button Exit", Screen());
        Do("click Exit");
        Assert.True(EngineHost.QuitRequested);
    }
}
