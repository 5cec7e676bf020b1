/*
 * Scripts a visiting agent from its arrival to the review screen. Start pushes one
 * AgentStateSequence: walk in by hand along the NavPath nodes with a weaving sideways offset,
 * navigate to the target painting, turn, show timed speech bubbles, navigate to the Exit-tagged
 * object, unlock interactables and customers, then walk back out along the reversed path. A Lua
 * script then turns the painting's score into review text, which is sent out through OnOpenReview
 * with a callback that sets up the WinUI buttons. ProgressionAgentDialogue is one timed line that
 * can be translated and written to XML.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using MoonSharp.Interpreter;
using UnityEngine.Events;

[System.Serializable]
public class ProgressionAgentDialogue : ITranslateable
{
    /// <summary>
    /// Seconds ViewPainting waits before this entry, counted from the start of the previous bubble,
    /// not from its end.
    /// </summary>
    public float delay;
    /// <summary>
    /// When set, the entry only adds its delay and shows nothing.
    /// </summary>
    public bool noDialogue;
    public float duration;
    [Translateable]
    public string line;

    public AudioClip iSeeSound;

    public void Translate(string keyPrefix)
    {
        Debug.LogWarning("TRANSLTATED title subtitle");
        // Replaces line with the store's text under the key prefix plus ".line", the same id that
        // Write emits.
        line = TranslationStore.Instance[keyPrefix + ".line"];
    }

    public void Write(string keyPrefix, XmlWriter writer)
    {
        // Writes an XML comment holding the current line, then a field element whose id is the
        // prefix plus ".line".
        writer.WriteWhitespace(Environment.NewLine + "\t");
        writer.WriteComment("agent line '" + line + "'");
        writer.WriteWhitespace(Environment.NewLine + "\t");
        writer.WriteStartElement("field");
        writer.WriteAttributeString("id", keyPrefix +  ".line");
        // Angle brackets become square brackets in the element text, so "<b>" is written as "[b]".
        writer.WriteString(line.Replace('<', '[').Replace('>', ']'));
        writer.WriteEndElement();
    }
}

[RequireComponent(typeof(AgentActionSystem))]
public class ProgressionAgentController : MonoBehaviour
{
    [SerializeField]
    [Translateable]
    private ProgressionAgentDialogue[] dialogues = new ProgressionAgentDialogue[] {
        new ProgressionAgentDialogue { line = "...", duration = 2.0f, delay = 1.0f },
        new ProgressionAgentDialogue { line = "I see.", duration = 5.0f, delay = 3.0f },
        new ProgressionAgentDialogue { delay = 2.0f, noDialogue = true }
    };
    [SerializeField]
    private SteamIntegration.Achivement achievementToTrigger;
    /// <summary>
    /// File name inside StreamingAssets/CES/, in the folder named by
    /// TranslationStore.Instance.currentKey; the script must define a global calculateLine.
    /// </summary>
    [SerializeField]
    private string luaFile;

    [SerializeField]
    private Sprite sprite;

    /// <summary>
    /// Scene loaded by the first review button, or by the only one.
    /// </summary>
    [SerializeField]
    private string nextLevel;

    // The painting to move the agent to
    [HideInInspector]
    public InteractablePainting target;

    // Components
    private AgentActionSystem agentActionSystem;

    /// <summary>
    /// Arguments are the sprite, nextLevel, and a callback that configures the WinUI shown by the
    /// listener.
    /// </summary>
    public class OpenReviewEvent : UnityEvent<Sprite, string, UnityAction<WinUI>> { };
    public readonly OpenReviewEvent OnOpenReview = new OpenReviewEvent();

    [Translateable]
    [SerializeField]
    private WinUIConfiguration uiStyle;

    [Translateable]
    [SerializeField]
    private string uiNextLevelButtonText;

    /// <summary>
    /// Chooses the two-button review, which adds secondaryNextLevel, instead of the single button.
    /// </summary>
    [SerializeField]
    private bool twoOptions = false;

    [SerializeField]
    private string secondaryNextLevel;

    [SerializeField]
    [Translateable]
    private string uiSecondaryNextLevelButtonText;

    /// <summary>
    /// Plays each entry's iSeeSound, so it only needs to be assigned if some entry has a sound.
    /// </summary>
    public AudioSource criticVoiceSource;

    // Start is called before the first frame update
    void Start()
    {
        // Start reads target, so target has to be assigned before Start runs.
        this.agentActionSystem = this.GetComponent<AgentActionSystem>(); 
        // States run in the listed order; both custom states do their work in onEnter, and their
        // onLateUpdate returns false.
        this.agentActionSystem.PushObjective(new AgentStateSequence(new AgentActionSystem.State[] {
            new AgentCoroutineState(Enter),
            new AgentMoveToState(target.interactionPoint),
            new AgentTurnToMatchRotation(target.GetInteractionRotation(transform)),
            new AgentCoroutineState(ViewPainting),
            new AgentMoveToState(GameObject.FindGameObjectWithTag("Exit").transform.position),
            new AgentCustomState { 
                onEnter = new Command { 
                    func = (AgentActionSystem.State.Context context, object obj) => {
                        // Unlocks every AgentInteractable and the target, lets every
                        // AICustomerController leave idle, and stops the current objective of each
                        // AgentActionSystem except this agent's own, which Except removes.
                        Debug.Log("Reenabling");

                        // Reenable all the AI.
                        foreach (var interactable in FindObjectsOfType<AgentInteractable>()) {
                            interactable.isLocked = false;
                        }

                        foreach (var customer in FindObjectsOfType<AICustomerController>()) {
                            customer.stayIdle = false;
                        }

                        foreach (var actionSystem in FindObjectsOfType<AgentActionSystem>().Except(new AgentActionSystem[] { GetComponent<AgentActionSystem>() })) {
                            actionSystem.StopCurrentObjective(true);
                        }

                        target.isLocked = false;
                    }
                },
                onLateUpdate = new CommandB {
                    func = (AgentActionSystem.State.Context c, object o) => false
                },
            }, 
            new AgentCoroutineState(Leave),
            new AgentCustomState {
                onEnter = new Command {
                    func = (AgentActionSystem.State.Context context, object obj) => {
                        // Final step, entered after Leave: set the achievement, evaluate the Lua
                        // file, open the review, then unpause the day and destroy this agent.
                        Player.Instance.steam.SetUserAchievement(achievementToTrigger);
                        Debug.Log("A modest evaluation");
                        // The script sees three global tables: random, sys and context.
                        Script script = new Script();
                        Table random = new Table(script);
                        // Unity's integer Random.Range excludes the maximum, so intrange(1, 4)
                        // called from Lua yields 1, 2 or 3.
                        random["intrange"] = new Func<int, int, int>(UnityEngine.Random.Range);
                        // Picks a uniformly random element; for the same reason, the index runs
                        // from 0 to Length - 1.
                        random["line"] = new Func<string[], string>((arr) => arr[UnityEngine.Random.Range(0, arr.Length)]);
                        script.Globals["random"] = random;
                        Table sys = new Table(script);
                        sys["log"] = new Action<string>(Debug.Log);
                        script.Globals["sys"] = sys;
                        Table ctx = new Table(script);
                        // The painting's score, which is also passed as the argument to
                        // calculateLine below.
                        ctx["score"] = target.container.GetPainting().score;
                        script.Globals["context"] = ctx;
                        string directory = TranslationStore.Instance.currentKey;
                        // Runs the whole file first, so its global definitions exist before
                        // calculateLine is looked up and called.
                        script.DoString(File.ReadAllText(Application.streamingAssetsPath + "/CES/" + directory + "/" + this.luaFile));
                        var retValue = script.Call(script.Globals["calculateLine"], target.container.GetPainting().score);
                        Debug.Log(retValue.String);
                        var painting = target.container.GetPainting().source;

                        // uiStyle is filled with the painting and the review text before the event
                        // fires, so the callback's Display call sees them.
                        uiStyle.painting = painting;
                        uiStyle.content = retValue.String;

                        OnOpenReview.Invoke(
                                sprite,
                                nextLevel,
                                (WinUI ui) => { 
                                    // Each button's requirements check the BasicProgressionTracker
                                    // found here; with no tracker, both buttons' requirements
                                    // return false.
                                    if (twoOptions) {
                                        var tracker = FindObjectOfType<BasicProgressionTracker>();
                                        ui.DisplayDoubleOption(
                                        uiStyle,
                                        new WinUI.ButtonSettings {
                                            requirements = () => tracker != null ? tracker.IsFirstCriteriaMet() : false,
                                            onClick = () => {
                                                // Each button loads its level through
                                                // SceneTransitioner with the same 0.35 argument.
                                                SceneTransitioner.LoadScene(nextLevel, 0.35f);
                                            },
                                            text = uiNextLevelButtonText
                                        },
                                        new WinUI.ButtonSettings {
                                            requirements = () => tracker != null ? tracker.IsSecondCriteriaMet() : false,
                                            onClick = () => {
                                                SceneTransitioner.LoadScene(secondaryNextLevel, 0.35f);
                                            },
                                            text = uiSecondaryNextLevelButtonText 
                                        });
                                    } else  {
                                        // Single-button case, whose requirements always return
                                        // true.
                                        ui.DisplaySingleOption(
                                        uiStyle,
                                        new WinUI.ButtonSettings {
                                            requirements = () => true,
                                            onClick = () => {
                                                SceneTransitioner.LoadScene(nextLevel, 0.35f);
                                            },
                                            text = uiNextLevelButtonText
                                        });
                                    }
                                }
                                );
                        // The day cycle is unpaused and the agent removed once OnOpenReview.Invoke
                        // has returned.
                        DayCycle.instance.paused = false;
                        Destroy(gameObject);
                    }
                },
                onLateUpdate = new CommandB {
                    func = (AgentActionSystem.State.Context c, object o) => false
                },
            }}));
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// For each entry, waits its delay, then, unless noDialogue is set, opens a timed bubble titled
    /// "The Critic" that shows the painting and plays the entry's sound; it never waits for a
    /// bubble's duration, so bubbles can overlap.
    /// </summary>
    IEnumerator ViewPainting(AgentActionSystem.State.Context context)  {
        foreach (var d in dialogues) {
            yield return new WaitForSeconds(d.delay);
            if (!d.noDialogue) {
                var comment = UISystem.instance.speechManager.CreateTimedBubble("The Critic", d.line, d.duration, sprite);
                comment.SetPainting(target.container.GetPainting().source);
                // The bubble's sequence runs as a coroutine on the bubble itself, with this
                // transform as its argument.
                comment.StartCoroutine(comment.PlaySequence(transform));
                if (d.iSeeSound != null) {
                    criticVoiceSource.PlayOneShot(d.iSeeSound);
                }
            }
        }
    }

    /// <summary>
    /// Walks in by hand instead of through navigation. The Exit object's locked flag acts as a lock
    /// between agents using this path: wait until it is free, take it, and release it at the end.
    /// </summary>
    IEnumerator Enter(AgentActionSystem.State.Context context)  {
        Exit exit = GameObject.FindGameObjectWithTag("Exit").GetComponent<Exit>();
        while (exit.locked) yield return null;
        exit.locked = true;

        var nodes = ActManager.inst.GetComponentInChildren<NavPath>().path;
        // AgentAnimator and the action system are off during the scripted walk; the Animator's
        // Speed is set to the nav speed so the walk animation plays.
        GetComponentInChildren<AgentAnimator>().enabled = false;

        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);

        this.agentActionSystem.enabled = false;

        // Integer overload, so xfrequency is 1, 2 or 3; the other two values come from float
        // ranges.
        float xfrequency = UnityEngine.Random.Range(1, 4);
        float yfrequency = UnityEngine.Random.Range(0.1f, 0.8f);
        float amplitude = UnityEngine.Random.Range(0.1f, 1.5f);
        float speed = GetComponent<NavMeshAgent>().speed;

        // Sums node-to-node lengths starting at nodes[0], so the first term is zero and the
        // stretch from the current position to the first node is not counted; nodes needs at least
        // one element.
        float totDist = 0f;
        {
            var last = nodes[0].position;
            foreach (var dest in nodes) {
                totDist += (Vector3.Distance(last, dest.position));
                last = dest.position;
            }
        }

        float epoch = Time.time;

        var segmentStart = transform.position;
        foreach (var dest in nodes)
        {

            float dist = Vector3.Distance(segmentStart, dest.position);
            // Fraction of the segment covered per second: speed 2 over a 4-unit segment gives 0.5,
            // so that segment takes 2 s. A zero-length segment makes this infinite, the first
            // check computes 0 × infinity (NaN), the comparison fails, and the loop is skipped.
            float timeScale = speed / dist;
            float start = Time.time;
            float elapsed = 0f;

            while ((elapsed = ((Time.time - start) * timeScale)) < 1f)
            {
                // Progress along the whole path; it drives the weave so the offset continues
                // smoothly across segments.
                float totElapsed = ((Time.time - epoch) * speed) / (totDist);
                Vector3 pos = Vector3.Lerp(segmentStart, dest.position, elapsed);
                Vector3 dir = (dest.position - segmentStart);
                // The cross product with up gives a horizontal perpendicular, and the nested sines
                // stay within ±1, so the sideways offset never exceeds 0.13 units.
                Vector3 target = pos
                    + Vector3.Cross(
                            dir.normalized, 
                            Vector3.up) 
                    * Mathf.Sin(Mathf.Sin(Mathf.Sin(totElapsed * xfrequency * 3.14159f) * yfrequency * 3.14159f) * amplitude * 3.14159f)
                    * 0.13f;
                // Faces along the segment with its vertical part removed, so the agent stays
                // upright on slopes.
                transform.rotation = Quaternion.LookRotation((dest.position - segmentStart - Vector3.Project(dest.position - segmentStart, Vector3.up)).normalized, Vector3.up);
                transform.position = target;
                yield return null;
            }

            // The next segment starts from the node itself, not from the offset position.
            segmentStart = dest.position;
        }

        this.agentActionSystem.enabled = true;
        GetComponent<NavMeshAgent>().enabled = true;
        GetComponentInChildren<AgentAnimator>().enabled = true;

        // Releases the exit for the next agent.
        exit.locked = false;
    }

    /// <summary>
    /// Restarts the music by sending Start to MusicControl when one exists and resumes customer
    /// spawning. It then repeats Enter's weaving walk over the path nodes in reverse order, with
    /// the NavMeshAgent, the action system and AgentAnimator switched off.
    /// </summary>
    IEnumerator Leave(AgentActionSystem.State.Context context) {
        Debug.Log("LEAVING");
        MusicControl musicer = FindObjectOfType<MusicControl>();
        if (musicer != null) {
            FindObjectOfType<MusicControl>().SendMessage("Start");
        }
        FindObjectOfType<AgentSpawner>().StartCustomerSpawning();
        GetComponent<AgentAnimator>().enabled = false;
        this.agentActionSystem.enabled = false;

        var nodes = ActManager.inst.GetComponentInChildren<NavPath>().path.Reverse().ToArray();
        GetComponent<NavMeshAgent>().enabled = false;

        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);
        float xfrequency = UnityEngine.Random.Range(1, 4);
        float yfrequency = UnityEngine.Random.Range(0.1f, 0.8f);
        float amplitude = UnityEngine.Random.Range(0.1f, 1.5f);
        float speed = GetComponent<NavMeshAgent>().speed;

        float totDist = 0f;
        {
            var last = nodes[0].position;
            foreach (var dest in nodes) {
                totDist += (Vector3.Distance(last, dest.position));
                last = dest.position;
            }
        }

        float epoch = Time.time;

        var segmentStart = transform.position;
        foreach (var dest in nodes)
        {

            float dist = Vector3.Distance(segmentStart, dest.position);
            float timeScale = speed / dist;
            float start = Time.time;
            float elapsed = 0f;

            while ((elapsed = ((Time.time - start) * timeScale)) < 1f)
            {
                float totElapsed = ((Time.time - epoch) * speed) / (totDist);
                Vector3 pos = Vector3.Lerp(segmentStart, dest.position, elapsed);
                Vector3 dir = (dest.position - segmentStart);
                Vector3 target = pos
                    + Vector3.Cross(
                            dir.normalized, 
                            Vector3.up) 
                    * Mathf.Sin(Mathf.Sin(Mathf.Sin(totElapsed * xfrequency * 3.14159f) * yfrequency * 3.14159f) * amplitude * 3.14159f)
                    * 0.13f;
                transform.rotation = Quaternion.LookRotation((dest.position - segmentStart - Vector3.Project(dest.position - segmentStart, Vector3.up)).normalized, Vector3.up);
                transform.position = target;
                yield return null;
            }

            segmentStart = dest.position;
        }

        // Switches the action system and AgentAnimator back on; the NavMeshAgent switched off
        // above stays off.
        this.agentActionSystem.enabled = true;
        GetComponent<AgentAnimator>().enabled = true;
    }
}
