/*
 * Runs the closing credits scene. On start it awards the all-endings achievement if all four
 * act-three completion achievements are unlocked. It then fades in the credits panel, plays the
 * optional epilogue text and the credits, and can return to the main menu. Escape toggles the game
 * menu over the credits, and disabling the component resets the credits panel.
 */
using System.Collections;
using UnityEngine;

public class EndGameSequencer : MonoBehaviour
{
    [SerializeField]
    private bool skipCredits = false;

    [SerializeField]
    private bool useCustomBackgroundColor = false;
    [SerializeField]
    private Color backgroundColor;

    [SerializeField]
    private bool useCustomEpilogueColor = false;
    [SerializeField]
    private Color epilogueColor;

    [SerializeField]
    [Translateable]
    private EndScreenTextSequencePart[] epilogueText;

    [SerializeField]
    private bool autoTransition = false;

    [SerializeField]
    private float backgroundFadeDuration = 0.8f;

    //delay before returning to the main menu automatically, if autoTransition==true
    [SerializeField]
    private float autoTransitionWaitTime = 15.0f;

	// Use this for initialization
	private void Start ()
	{
        var steam = MonoSingleton<Player>.Instance.steam;
        bool act1, act2, act3, act4;
        // The flags are only checked once all four lookups have succeeded, because the && chain
        // stops at the first failed call.
        if (steam.GetUserAchievement(SteamIntegration.Achivement.CompleteAct3_1, out act1) &&
            steam.GetUserAchievement(SteamIntegration.Achivement.CompleteAct3_2, out act2) &&
            steam.GetUserAchievement(SteamIntegration.Achivement.CompleteAct3_3, out act3) &&
            steam.GetUserAchievement(SteamIntegration.Achivement.CompleteAct3_4, out act4) &&
            act1 && act2 && act3 && act4)
        {
            steam.SetUserAchievement(SteamIntegration.Achivement.DiscoverAllEndings);
        }

        StartCoroutine(Sequence());
	}
	
	// Update is called once per frame
	private void Update ()
	{
	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
	        // Panel state is a set of bit flags. The menu counts as open when the GAME_MENU bit is
	        // present.
	        if ((UISystem.instance.panelStates & UISystem.Panel.GAME_MENU) == UISystem.Panel.GAME_MENU)
	        {
                UISystem.instance.PopPanelState();
	        }
	        else
	        {
	            // The pushed state keeps the credits and base panels visible under the menu, and
	            // the other branch pops it again.
	            UISystem.instance.PushPanelState(UISystem.Panel.GAME_MENU | UISystem.Panel.CREDITS | UISystem.Panel.BASE);
	        }
	    }
	}

    private void OnDisable()
    {
        // Skipped when no UI system instance exists.
        if (UISystem.instance != null)
            UISystem.instance.GetPanel<CreditsUI>(UISystem.Panel.CREDITS, false).SetDefaults();
    }

    private IEnumerator Sequence()
    {
        UISystem.instance.PushPanelState(UISystem.Panel.CREDITS);
        var creditsUi = UISystem.instance.GetPanel<CreditsUI>(UISystem.Panel.CREDITS, true);
        if (useCustomBackgroundColor)
            creditsUi.FadeIn(backgroundColor, backgroundFadeDuration);
        else
            creditsUi.FadeIn(backgroundFadeDuration);
        // Waits out the fade, so the epilogue starts on the finished background.
        yield return new WaitForSeconds(backgroundFadeDuration);
        // Yielding each returned sequence holds this coroutine until that sequence finishes, so
        // epilogue, credits and the transition play strictly in order.
        if (epilogueText.Length > 0)
        {
            if (useCustomEpilogueColor)
                yield return creditsUi.PlayEpilogueSequence(epilogueText, epilogueColor);
            else
                yield return creditsUi.PlayEpilogueSequence(epilogueText);
        }
        if (!skipCredits)
        {
            yield return creditsUi.PlayCreditsSequence();
        }
        if (autoTransition)
        {
            yield return new WaitForSeconds(autoTransitionWaitTime);
            SceneTransitioner.LoadScene("main", 0.35f);
        }
    }
}
