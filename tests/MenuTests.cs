/*
 * Drives the menus through simulated input. It covers the main menu's settings, exit, start and
 * continue buttons with and without a save, the title card on an act change, the Cancel-bound
 * pause menu and the stack of UI panel states. Helpers turn a key name into a press and release,
 * and match whole lines of the Screen() text. Several tests restart the game between steps so that
 * the state read back comes from the save written earlier.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// A tap: press then release in one Do call, so handlers on either edge see it.
    /// </summary>
    void Key(string key) => Do("down " + key, "up " + key);

    /// <summary>
    /// Newlines around both sides make only a whole line match, so "button ContinueButton" does not
    /// match "button ContinueButton (not interactable)"; a last line only matches if Screen() ends
    /// with a newline.
    /// </summary>
    bool Shows(string line) => ("\n" + Screen()).Contains("\n" + line + "\n");


    [Fact]
    public void MainMenuSettingsApplyExitAndStartWithoutASave()
    {
        // With no save yet, Continue is listed but cannot be pressed.
        Assert.True(Shows("button ContinueButton (not interactable)"));
        Do("click SettingsButton");
        Assert.True(Shows("button ApplyButton"));
        Assert.False(Shows("button StartButton"));
        // The toggle takes effect only on Apply: afterwards both the stored VSync preference and
        // QualitySettings read 0, and the settings panel is gone.
        Do("toggle VSyncToggle", "click ApplyButton");
        Assert.Equal(0, PlayerPrefs.GetInt("VSync", -1));
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.False(Shows("button ApplyButton"));
        Do("click ExitButton");
        Assert.True(EngineHost.QuitRequested);

        // Without a save, Start goes straight on: no confirmation, the 3D menu stops taking
        // raycasts, and the game does not load from a save.
        Do("click StartButton");
        Assert.False(Shows("button ConfirmStartButton"));
        Assert.False(GameObject.Find("3DMainMenu").GetComponent<GraphicRaycaster>().enabled);
        Assert.False(Player.Instance.ShouldInitializeFromSave);
    }

    [Fact]
    public void StartOverASaveAsksFirstAndContinueRestoresTheSave()
    {
        // Money 77 is saved, and the short run lets the save finish before Restart, so Continue
        // later has something to restore.
        NewGame();
        Player.Instance.economy.money = 77;
        Player.Instance.SaveGame();
        EngineHost.Run(0.1f);
        Restart();

        Assert.True(Shows("button ContinueButton"));
        Do("click StartButton");
        Assert.True(Shows("button ConfirmStartButton"));
        Assert.True(GameObject.Find("3DMainMenu").GetComponent<GraphicRaycaster>().enabled);
        Do("click CancelStartButton");
        Assert.False(Shows("button ConfirmStartButton"));
        // Confirming starts fresh: the save flag stays false and time runs at 0.35 for the
        // transition.
        Do("click StartButton", "click ConfirmStartButton");
        Assert.False(Shows("button ConfirmStartButton"));
        Assert.False(Player.Instance.ShouldInitializeFromSave);
        Assert.Equal(0.35f, Time.timeScale);
        Restart();

        Do("click ContinueButton");
        Assert.True(Player.Instance.ShouldInitializeFromSave);
        // The flag is set on Continue and cleared once the act has loaded, and the restored money
        // of 77 shows the save was read.
        RunUntilActive("Act1.1");
        EngineHost.Run(0.1f);
        Assert.False(Player.Instance.ShouldInitializeFromSave);
        Assert.Equal(77, Player.Instance.economy.money);
    }

    [Fact]
    public void ActChangeClearsTheUIShowsTheTitleCardAndFreezesThePlayerTenMinutes()
    {
        // A 60-second notice is started by hand and a credits panel pushed, so the act change has
        // a live notice and a non-base panel to clear.
        UISystem.instance.speechManager.CreateTimedNotification("Old news", "gone", 60, InformationInstance.NotificationType.Info, null)
            .StartCoroutine("PlaySequence");
        EngineHost.Run(1);
        Assert.True(Shows("text Header: Old news"));
        UISystem.instance.PushPanelState(UISystem.Panel.CREDITS);

        Do("click StartButton");
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);
        EngineHost.Run(16);
        Assert.False(Shows("text Header: Old news"));
        Assert.True(Shows("text Title: Act I"));
        Assert.True(Shows("text Subtitle: An empty gallery"));
        Assert.Contains("RightCurtain closes", log.ToString());

        // The log length is marked before the act loads, so the search for the curtain opening
        // ignores the closing already logged.
        var mark = log.ToString().Length;
        RunUntilActive("Act1.1");
        EngineHost.Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        var player = Find<MainCharacterController>().transform;
        var start = player.position;
        // One game hour is 12.5 s, so ten game minutes are about 2.1 s: the click about 0.1 s in
        // leaves the player in place, the one about 2.6 s in moves them.
        Assert.True(DayCycle.instance.currentDateTime.Minute < 10);
        Do("mouse 640 400");
        Key("Fire1");
        EngineHost.Run(1.5f);
        Assert.Contains("RightCurtain opens", log.ToString().Substring(mark));
        Assert.Equal(start, player.position);
        EngineHost.Run(1);
        Key("Fire1");
        EngineHost.Run(1);
        Assert.NotEqual(start, player.position);
    }

    [Fact]
    public void CancelPausesAndTheMenuUnpausesAndExitWaitsForTheSave()
    {
        NewGame();
        // The save is deleted first, so the File.Exists check proves that pausing itself wrote it.
        File.Delete(Player.SaveFilePath);
        Key("Cancel");
        Assert.True(ActManager.inst.paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shows("text Title: Paused"));
        // At timeScale 0 the day clock must not advance over a simulated second.
        var clock = DayCycle.instance.currentTime;
        EngineHost.Run(1);
        Assert.Equal(clock, DayCycle.instance.currentTime);
        Assert.True(File.Exists(Player.SaveFilePath));
        Key("Cancel");
        Assert.False(ActManager.inst.paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shows("text Title: Paused"));

        // Pausing disabled: Cancel does not pause, but still unpauses.
        ActManager.inst.pausingEnabled = false;
        Key("Cancel");
        Assert.False(ActManager.inst.paused);
        // Cancel can no longer open the menu, so Pause() is called directly; Cancel must still
        // close it and leave only the base panel.
        ActManager.inst.Pause();
        Key("Cancel");
        Assert.False(ActManager.inst.paused);
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);
        ActManager.inst.pausingEnabled = true;

        Key("Cancel");
        Do("click CloseButton");
        Assert.False(ActManager.inst.paused);

        // A click inside the menu is the menu's; one outside it closes the menu.
        Key("Cancel");
        Do("mouse 640 360");
        Key("Fire1");
        Assert.True(ActManager.inst.paused);
        Do("mouse 50 50");
        Key("Fire1");
        Assert.False(ActManager.inst.paused);
        Assert.False(Shows("text Title: Paused"));

        Key("Cancel");
        EngineHost.Run(0.1f);
        // With saving locked, the save stays pending: Exit does not quit and Main Menu leaves the
        // game paused; unlocking lets the save finish, and the pending quit then goes through.
        Player.Instance.LockSaving();
        Player.Instance.SaveGame();
        Do("click ExitButton");
        EngineHost.Run(1);
        Assert.False(EngineHost.QuitRequested);
        Do("click MainMenuButton");
        Assert.True(ActManager.inst.paused);
        Player.Instance.UnlockSaving();
        EngineHost.Run(0.1f);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void MainMenuFromThePauseMenuShowsAnEmptyTitleCardAndReturnsToMain()
    {
        NewGame();
        Key("Cancel");
        Do("click MainMenuButton");
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);
        // Leaving for the main menu shows a title card with no title or subtitle text.
        EngineHost.Run(16);
        var screen = Screen();
        Assert.DoesNotContain("text Title:", screen);
        Assert.DoesNotContain("text Subtitle:", screen);
        RunUntilActive("main");
        EngineHost.Run(2);
        // The main menu takes raycasts again and Continue is interactable, so a save exists after
        // leaving the act.
        Assert.True(GameObject.Find("3DMainMenu").GetComponent<GraphicRaycaster>().enabled);
        Assert.True(Shows("button ContinueButton"));
    }

    [Fact]
    public void PanelStackShowsTheTopStateOnly()
    {
        var ui = UISystem.instance;
        // Pushing EASEL then GAME_MENU shows only the top state; GetPanel with true then returns
        // null for the hidden easel, with false it still returns it.
        ui.PushPanelState(UISystem.Panel.EASEL);
        ui.PushPanelState(UISystem.Panel.GAME_MENU);
        Assert.True(Shows("text Title: Paused"));
        Assert.False(Shows("button FinishButton"));
        Assert.Null(ui.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, true));
        Assert.NotNull(ui.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false));
        ui.PopPanelState();
        Assert.Equal(UISystem.Panel.EASEL, ui.panelStates);
        Assert.True(Shows("button FinishButton"));
        Assert.False(Shows("text Title: Paused"));
        // A state is a flag set, so EASEL | GAME_MENU shows both panels; the pops go combined →
        // EASEL → BASE, and the third, made at BASE, leaves it at BASE.
        ui.PushPanelState(UISystem.Panel.EASEL | UISystem.Panel.GAME_MENU);
        Assert.True(Shows("text Title: Paused") && Shows("button FinishButton"));
        ui.PopPanelState();
        ui.PopPanelState();
        ui.PopPanelState();
        Assert.Equal(UISystem.Panel.BASE, ui.panelStates);
        Assert.False(Shows("text Title: Paused") || Shows("button FinishButton"));
    }
}
