/*
 * Keeps one persistent curtain controller that opens the first scene and runs every later scene
 * change. The static LoadScene is the public entry point: it starts SceneLoad on the stored
 * instance. SceneLoad freezes agents and UI and starts loading the next scene with activation held
 * back. It then closes the curtains, waits for saving to finish and shows the act title card.
 * Finally it lets the scene activate and opens the curtains again. OpenCurtains and CloseCurtains
 * also switch audience and ambience audio whenever the active scene is not "main".
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine.CrashLog;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Random = UnityEngine.Random;

//Sets up the transitions between all the scenes, runs whenever a new scene does fade in and fade out.
[ResourceSingleton]
public class SceneTransitioner : MonoSingleton<SceneTransitioner>
{
    /// <summary>
    /// The curtain halves are driven only through their "Open" animator bool, and the left half
    /// always moves first.
    /// </summary>
    [SerializeField]
    private Animator lCurtain;

    [SerializeField]
    private Animator rCurtain;

    [SerializeField]
    private Animation openAnimation;

    [SerializeField]
    private Animation closeAnimation;

    /// <summary>
    /// Parent of the act title card; every Graphic under it is hidden in Start and then faded in
    /// and out by SceneLoad.
    /// </summary>
    [SerializeField]
    private RectTransform actTextPanel;

    /// <summary>
    /// Entries are matched by actName against the scene name passed to LoadScene; a scene with no
    /// entry shows an empty title and subtitle.
    /// </summary>
    [SerializeField]
    [Translateable]
    private TransitionText[] transitionText;

    [SerializeField]
    private Text transitionTextTitle;

    [SerializeField]
    private Text transitionTextSubtitle;

    /// <summary>
    /// Set in Start and read by the static LoadScene, so LoadScene needs Start to have run first.
    /// </summary>
    private static SceneTransitioner _inst;
    private bool shouldDoPopup;

    [SerializeField]
    private string projectVersion = "1.0.0b";

    [SerializeField]
    public AudioMixerSnapshot mainShot;
	void Awake()
	{
	    CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", projectVersion, String.Empty);
	}

	private void Start()
	{
		_inst = this;
		MonoSingleton<Player>.Load();
		// Keeps the curtains and the coroutines running on this object alive across the
		// Single-mode loads that SceneLoad performs.
		DontDestroyOnLoad(gameObject);

		CanvasEvaluator.ClearHistograms();

	    // Adds the menu content on top of the current scene rather than replacing it.
	    SceneManager.LoadSceneAsync("menuContent", LoadSceneMode.Additive);

	    foreach (var graphic in actTextPanel.GetComponentsInChildren<Graphic>())
	    {
	        // A zero duration hides the title card at once, so SceneLoad can fade it in from
	        // nothing.
	        graphic.CrossFadeAlpha(0, 0, true);
	    }

	    StartCoroutine(Open());
	}

    private IEnumerator Open()
    {
        // The 3D menu accepts clicks only after the curtains have finished opening.
        yield return StartCoroutine(OpenCurtains());

        var menu3d = GameObject.Find("3DMainMenu");
        if (menu3d != null)
        {
            menu3d.GetComponent<GraphicRaycaster>().enabled = true;
        }
    }

    private void Update()
    {
        
    }

    private IEnumerator OpenMainMenu()
    {
        var previousState = UISystem.instance.panelStates;
        UISystem.instance.PushPanelState(UISystem.Panel.NONE);


        yield return StartCoroutine(CloseCurtains());

        UISystem.instance.PopPanelState();
    }

    private IEnumerator OpenCurtains()
    {
        var currentScene = SceneManager.GetActiveScene();
        var sceneName = currentScene.name;

        // Audience sound fades out in every scene except the one named "main".
        if (sceneName != "main")
        {
            AudienceController.instance.FadeOut();
        }

 

        lCurtain.SetBool("Open", true);
        // A random gap of 0 to 0.137 s keeps the two halves from moving in lockstep; the whole
        // opening takes 1.0 s plus that gap.
        yield return new WaitForSeconds(Random.Range(0.0f, 0.137f));
        rCurtain.SetBool("Open", true);

        yield return new WaitForSeconds(1.0f);
    }

    private IEnumerator CloseCurtains()
    {
        MusicManager.instance.StopMusic();
        // Moves the mixer to the main snapshot over 3 s, matching the 3 s wait that ends the
        // close.
        mainShot.TransitionTo(3f);

        var currentScene = SceneManager.GetActiveScene();
        var sceneName = currentScene.name;
        if (sceneName != "main")
        {
            AudienceController.instance.QuietFadeIn();
            var gen = FindObjectOfType<AmbienceGenerator>();
            if (gen != null)
            {
                gen.LoopFadeOut();
            }
        }

        lCurtain.SetBool("Open", false);
        yield return new WaitForSeconds(Random.Range(0.0f, 0.137f));
        rCurtain.SetBool("Open", false);

        yield return new WaitForSeconds(3f);
    }

    public static void LoadScene(string name, float slowMo = 0.35f)
    {
        _inst.StartCoroutine(_inst.SceneLoad(name, slowMo));
    }

    private IEnumerator SceneLoad(string name, float slowMo)
    {
        var player = FindObjectOfType<MainCharacterController>();
        if (player != null)
        {
            player.GetComponent<NavMeshObstacle>().enabled = false;
        }

        foreach (var entity in FindObjectsOfType<AgentActionSystem>())
        {
            entity.PushObjective(new AgentCustomState());
        }
        UISystem.instance.speechManager.CancelAll();
        UISystem.instance.Clear();

        var in3dMenu = GameObject.Find("3DMainMenu"); 
        if (in3dMenu != null)
        {
            // Menu clicks stay blocked for the whole transition and are turned back on at the end
            // only if the new scene is "main".
            in3dMenu.GetComponent<GraphicRaycaster>().enabled = false;
        }
        var async = SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
        // With activation off, the load runs in the background but the new scene does not replace
        // the current one until the title card has finished.
        async.allowSceneActivation = false;
        CameraController.main.FullReset(slowMo: slowMo);

        //Allows the curtains to close up and not see left behind graphics news like customers appearing in the square.
        yield return new WaitForSeconds(0.4f);

        yield return StartCoroutine(_inst.CloseCurtains());
        // The scene is not swapped while the player is saving or while lockLevel is above zero.
        yield return new WaitWhile(() => MonoSingleton<Player>.Instance.IsSaving || MonoSingleton<Player>.Instance.lockLevel > 0);
        var scene = SceneManager.GetActiveScene();

        yield return new WaitForSeconds(0.5f);

        var actText = transitionText.FirstOrDefault(e => e.actName.Equals(name));
        transitionTextTitle.text = actText != null ? actText.title : string.Empty;
        transitionTextSubtitle.text = actText != null ? actText.subTitle : string.Empty;

        // Pairs each title-card Graphic with its color. The subtitle is dropped by anonymous-type
        // equality because its pair has the same color and graphic, which lets it fade in one
        // second after the rest.
        var panels = actTextPanel.GetComponentsInChildren<Graphic>()
            .Select(graphic => new { color = graphic.color, graphic })
            .Except(new[]{ new { color = this.transitionTextSubtitle.color, graphic = (Graphic)this.transitionTextSubtitle }})
            .ToArray();

        foreach (var graphic in panels)
	    {
	        graphic.graphic.CrossFadeAlpha(1f, 1f, true);
	    }

        yield return new WaitForSeconds(1f);
        transitionTextSubtitle.CrossFadeAlpha(1f, 1f, true);
        // From the first fade-in to activation, the card takes 1 + 3.5 + 1.1 = 5.6 s.
        yield return new WaitForSeconds(3.5f);

	    foreach (var panel in panels)
	    {
	        panel.graphic.CrossFadeAlpha(0f, 1f, true);
	    }
	    transitionTextSubtitle.CrossFadeAlpha(0f, 1f, true);
        // The 1.1 s wait lets the 1 s fade-out finish before the scene activates.
        yield return new WaitForSeconds(1.1f);

        async.allowSceneActivation = true;
        // Yielding the operation resumes only after the released scene has finished activating.
        yield return async;
        var loadedScene = SceneManager.GetSceneByName(name);
        Debug.Log(loadedScene);
        Debug.Log(loadedScene.name);
        // Makes the last scene in the loaded list active before the curtains open, so OpenCurtains
        // checks the new scene's name.
        SceneManager.SetActiveScene(SceneManager.GetSceneAt(SceneManager.sceneCount - 1));
        // Time runs at normal speed again before the curtains open.
        Time.timeScale = 1;

        yield return StartCoroutine(_inst.OpenCurtains());

        if (SceneManager.GetActiveScene().name == "main")
        {
            GameObject.Find("3DMainMenu").GetComponent<GraphicRaycaster>().enabled = true;
        }
    }

	[RuntimeInitializeOnLoadMethod]
	static void Inst()
	{
		Debug.Log("LOADING SCENETRANSITIONER");
		// Unity calls this once at startup after the first scene loads, and creation of the
		// instance is handed to MonoSingleton's Load.
		MonoSingleton<SceneTransitioner>.Load();
	}
}
