/*
 * Drives the main menu. Start enables Continue only when Player reports a continuable game, and it
 * hides the confirm and settings panels. Each button handler either swaps panels or ends in
 * StartGame. New games set Player.ShouldInitializeFromSave to false and continued games set it to
 * true before calling StartGame, because StartGame reads that flag to decide whether tutorial
 * progress is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : MonoBehaviour
{
    public AudienceController audienceController;
    public Button continueButton;

    public RectTransform confirmStartPanel;
    public RectTransform buttonsPanel;
    public RectTransform settingsPanel;
    // Use this for initialization
    void Start()
    {
        audienceController = SceneTransitioner.Instance.GetComponentInChildren<AudienceController>();
        continueButton.interactable = Player.Instance.CanContinueGame();

        confirmStartPanel.gameObject.SetActive(false);
        settingsPanel.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnStartButtonPressed()
    {
        // When a continuable game exists, New Game first asks for confirmation instead of starting
        // over at once.
        if (Player.Instance.CanContinueGame())
        {
            confirmStartPanel.gameObject.SetActive(true);
        }
        else
        {
            Player.Instance.ShouldInitializeFromSave = false;
            StartGame("Act1.1");
        }
    }

    void OnSettingsButtonPressed()
    {
        settingsPanel.gameObject.SetActive(true);
        buttonsPanel.gameObject.SetActive(false);
    }

    void OnConfirmStartButtonPressed()
    {
        confirmStartPanel.gameObject.SetActive(false);
        Player.Instance.ShouldInitializeFromSave = false;
        StartGame("Act1.1");
    }
    void OnApplyButtonPressed()
    {
        // Settings are applied through the bl_UMGOptions component on this same GameObject before
        // the menu buttons come back.
        GetComponent<bl_UMGOptions>().Apply();
        settingsPanel.gameObject.SetActive(false);
        buttonsPanel.gameObject.SetActive(true);
    }

    public void OnConfirmStartButtonCanceled()
    {
        confirmStartPanel.gameObject.SetActive(false);
    }

    void StartGame(string sceneName)
    {
        Player.Instance.Clear();
        if (!Player.Instance.ShouldInitializeFromSave)
        {
            ProgressionTutorials.Instance.Clear();
        }

        SceneTransitioner.LoadScene(sceneName, 0.35f);
        UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).painter.DisableExtraBrushes();

        MusicManager.instance.StopMusic();
    }
    void OnContinueButtonPressed()
    {
        Player.Instance.ShouldInitializeFromSave = true;
        // Player.Instance.scene is evaluated as the argument before StartGame calls
        // Player.Instance.Clear, so the stored scene name is captured before the clear.
        StartGame(Player.Instance.scene);
    }

    void OnExitButtonPressed()
    {
        Application.Quit();
    }
}
