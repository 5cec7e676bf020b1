/*
 * Scripts a visiting character for the end scene as one long objective. It walks in along a fixed
 * path, moves to an idle spot, does a random number of small activities, waits for the exit to be
 * free, walks out along the same path reversed, then destroys itself. The exit's locked flag makes
 * characters take turns on the path, and each painting's lock keeps two characters from viewing
 * the same painting. Entry and exit are coroutines that switch off the action system, navigation
 * agent and animator driver and move the transform by hand.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

[RequireComponent(typeof(AgentActionSystem))]
public class EndGameAgentController : MonoBehaviour
{
    AgentActionSystem agentActionSystem;
    IdleSpotSelector spotSelector;
	// Use this for initialization
	void Start ()
	{
	    agentActionSystem = GetComponent<AgentActionSystem>();
	    spotSelector = GetComponent<IdleSpotSelector>();
        var exit = FindObjectOfType<Exit>();
        // Between 5 and 17 activities, because the integer overload of Random.Range excludes its
        // upper bound. The closures below capture and share this count.
        int actions = UnityEngine.Random.Range(5, 18); 

	    agentActionSystem.PushObjective(new AgentStateSequence(
            new AgentActionSystem.State[]
            {
                new AgentCoroutineState(Enter),
                new AgentMoveToState(spotSelector.GetSpot()),
                new AgentCustomState()
                {
                    onEnter = new Command { func = (ctx, val) => {
                        // An activity is chosen whenever this state is entered. Once the count is
                        // spent, nothing more is pushed.
                        if (actions <= 0) return;

                        // Three equally likely cases (0, 1 or 2): wait in place, visit a free
                        // painting, or move to another idle spot and wait.
                        switch (UnityEngine.Random.Range(0, 3))
                        {
                            case 0:
                                ctx.stateMachine.PushObjective(new AgentCoroutineState(Wait));
                                break;

                            case 1:
                                // Each unlocked painting gets a fresh random sort key and the
                                // first is taken, so the pick is a random free painting, or null
                                // when all are locked.
                                var interactable = FindObjectsOfType<InteractablePainting>().Where(v => !v.isLocked).OrderBy(v => UnityEngine.Random.Range(0.0f, 1.0f)).FirstOrDefault();
                                // With no free painting, this falls back to the idle-spot
                                // activity.
                                if (interactable == null) goto case 2;
                                // The painting is claimed before walking over, so no other
                                // character picks it in the meantime.
                                interactable.isLocked = true;
                                ctx.stateMachine.PushObjective(new AgentStateSequence(
                                    new AgentActionSystem.State[]
                                    {
                                new AgentMoveToState(interactable.interactionPoint),
                                new AgentTurnToMatchRotation(interactable.GetInteractionRotation(transform)),
                                new AgentCoroutineState(Wait),
                                        new AgentCustomState()
                                        {
                                            onLeave = new Command { func = (ctx2, val2) => {
                                                // Releases the painting claim taken above once the
                                                // viewing state is left.
                                                interactable.isLocked = false;
                                            } },
                                            onLateUpdate = new CommandB { func = (ctx2, val2) => false }
                                        },
                                        new AgentMoveToState(spotSelector.GetSpot())
                                    }));
                                break;

                            case 2:
                                ctx.stateMachine.PushObjective(new AgentStateSequence(
                                    new AgentActionSystem.State[]
                                    {
                                new AgentMoveToState(spotSelector.GetSpot()),
                                new AgentCoroutineState(Wait)
                                    }));
                                break;
                        }
                    } },
                    onLeave = new Command { func = (ctx, val) => {
                        // Each leave of this state uses up one activity, so its late-update check
                        // eventually returns false.
                        actions--;
                    } },
                    onLateUpdate = new CommandB { func = (ctx, val) => actions > 0 }
                },
                new AgentMoveToState(spotSelector.GetSpot()),
                new AgentCustomState()
                {
                    onLateUpdate = new CommandB { func = (ctx, val) => {
                        // Holds here while another character owns the exit. Once the exit is free,
                        // this takes the lock and returns false to move on. The lock is released
                        // only when this character's final state is left.
                        if(exit.locked) return true;
                        exit.locked = true;
                        return false;
                    } }
                },
                new AgentMoveToState(exit.transform.position),
                new AgentCoroutineState(Leave),
                new AgentCustomState() {
                    onLateUpdate = new CommandB { func = (ctx, val) => false },
                    onLeave = new Command { func = (ctx, val) => {
                        // Frees the exit for the next character before this object is destroyed.
                        exit.locked = false;
                        Destroy(gameObject);
                    } }
                }
            }));
	}
	
	// Update is called once per frame
	void Update () {
	}

    private IEnumerator Wait(AgentActionSystem.State.Context context)
    {
        // Idles for a random 4 to 8 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(4.0f, 8.0f));
    }

    private IEnumerator Enter(AgentActionSystem.State.Context context)
    {
        // Waits one frame at a time until the exit is free, then locks it for the walk in. The
        // lock is released at the end of this coroutine.
        var exit = GameObject.FindGameObjectWithTag("Exit").GetComponent<Exit>();
        while (exit.locked) yield return null;
        exit.locked = true;


        // Nodes are walked in array order on the way in. Leave walks them reversed.
        Transform[] nodes = FindObjectOfType<NavPath>().path;


        // Drives the walk animation at the navigation speed, because the animator driver is
        // switched off below.
        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);

        GetComponent<AgentAnimator>().enabled = false;
        // Disabled so the action system and the navigation agent do not move the agent while this
        // coroutine positions it by hand.
        agentActionSystem.enabled = false;
        GetComponent<NavMeshAgent>().enabled = false;

        // Per-walk randomness for the sideways sway: p is an integer from 1 to 3, while sp and
        // noise scale the nested sines.
        float p = UnityEngine.Random.Range(1, 4);
        float sp = UnityEngine.Random.Range(0.1f, 0.8f);
        float noise = UnityEngine.Random.Range(0.1f, 1.5f);

        float speed = GetComponent<NavMeshAgent>().speed;

        // Total path length, summed between consecutive nodes. The first step, from nodes[0] to
        // itself, adds zero.
        float totDist = 0;
        {
            Vector3 last = nodes[0].position;
            foreach (var node in nodes)
            {
                totDist += Vector3.Distance(last, node.position);
                last = node.position;
            }
        }

        float epoch = Time.time;
        // The first leg starts from wherever the character stands, not from nodes[0].
        Vector3 pos = transform.position;
        foreach (var node in nodes)
        {
            float dist = Vector3.Distance(pos, node.position);
            // Turns seconds into leg progress, so each leg takes dist/speed seconds. For example,
            // a 7 m leg at 3.5 m/s takes 2 s.
            var tScale = speed/dist;
            var start = Time.time;
            var elapsed = 0.0f;
            while ((elapsed = (Time.time - start) * tScale) < 1.0f)
            {
                // Fraction of the whole path covered at the navigation speed. It drives the sway,
                // so the sway's phase runs on across legs instead of restarting at each node.
                float totElapsed = ((Time.time - epoch) * speed) / totDist;

                // Position on the straight leg plus a sideways offset of at most 0.13,
                // perpendicular to the leg (cross product with up) and shaped by nested sines of
                // overall progress.
                Vector3 target = Vector3.Lerp(pos, node.position, elapsed) +
                Vector3.Cross((node.position - pos).normalized, Vector3.up) * Mathf.Sin((Mathf.Sin(Mathf.Sin(totElapsed*p*Mathf.PI)*sp*Mathf.PI)*noise*Mathf.PI))*0.13f;
                // Faces along the leg with the vertical component removed, so the character stays
                // upright on slopes.
                transform.rotation = Quaternion.LookRotation((node.position - pos - Vector3.Project(node.position - pos, Vector3.up)).normalized, Vector3.up);
                transform.position = target;

                yield return null;
            }
            // The next leg starts from the exact node, not from the last swayed position.
            pos = node.position;
        }

        // Restores the components switched off above, so navigation and the action system take
        // over again.
        agentActionSystem.enabled = true;
        GetComponent<NavMeshAgent>().enabled = true;
        GetComponent<AgentAnimator>().enabled = true;

        exit.locked = false;
    }

    private IEnumerator Leave(AgentActionSystem.State.Context context)
    {
        GetComponent<AgentAnimator>().enabled = false;
        agentActionSystem.enabled = false;
        // Same hand-driven walk as Enter, over the reversed path, ending at the path's first node.
        Transform[] nodes = FindObjectOfType<NavPath>().path.Reverse().ToArray();

        GetComponent<NavMeshAgent>().enabled = false;

        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);

        float p = UnityEngine.Random.Range(1, 4);
        float sp = UnityEngine.Random.Range(0.1f, 0.8f);
        float noise = UnityEngine.Random.Range(0.1f, 1.5f);

        float speed = GetComponent<NavMeshAgent>().speed;

        float totDist = 0;
        {
            Vector3 last = nodes[0].position;
            foreach (var node in nodes)
            {
                totDist += Vector3.Distance(last, node.position);
                last = node.position;
            }
        }

        float epoch = Time.time;
        Vector3 pos = transform.position;
        foreach (var node in nodes)
        {
            float dist = Vector3.Distance(pos, node.position);
            var tScale = speed / dist;
            var start = Time.time;
            var elapsed = 0.0f;
            while ((elapsed = (Time.time - start) * tScale) < 1.0f)
            {
                float totElapsed = ((Time.time - epoch)*speed)/totDist;

                Vector3 target = Vector3.Lerp(pos, node.position, elapsed) +
                Vector3.Cross((node.position - pos).normalized, Vector3.up) * Mathf.Sin((Mathf.Sin(Mathf.Sin(totElapsed * p*Mathf.PI)*sp*Mathf.PI) * noise*Mathf.PI))*0.13f;
                transform.rotation = Quaternion.LookRotation((node.position - pos - Vector3.Project(node.position - pos, Vector3.up)).normalized, Vector3.up);
                transform.position = target;

                yield return null;
            }
            pos = node.position;
        }

        // Re-enables the action system so the sequence goes on to its final state, whose leave
        // step frees the exit and destroys the object.
        agentActionSystem.enabled = true;
        GetComponent<AgentAnimator>().enabled = true;
    }
}
