/*
 * Drives one customer: Start wires up the sibling components and pushes an idle objective and a
 * scripted entry walk onto the AgentActionSystem, and the nested state classes then make up its
 * behaviour. The idle state keeps choosing between walking to an idle spot and visiting a
 * painting, and it sends the customer home once the persona's excitement drops below zero.
 * Excitement drains every frame and rises with each painting evaluated, so boredom decides how
 * long a visit lasts. The tagged Exit's locked flag is shared by all customers: entry and the trip
 * home each lock it while a customer uses the NavPath. A purchase flows from
 * ObservePaintingState's bid dialog into TakePaintingState, which records the sale.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AICustomerPersona), typeof(AgentActionSystem), typeof(CustomerSoundPlayer), typeof(IdleSpotSelector))]
[AddComponentMenu("Scripts/Character/AI Customer Controller")]
public class AICustomerController : MonoBehaviour {
    AgentActionSystem agentActionSystem;
    AICustomerPersona agentPersona;
    CustomerSoundPlayer agentSoundPlayer;
    IdleSpotSelector idleSpotSelector;
    /// <summary>
    /// Instance IDs of paintings GetPainting has already picked for this customer; entries are
    /// never removed, so each painting is picked at most once per customer.
    /// </summary>
    List<int> paintingsLookedAt = new List<int>();
    public AudioSource bellSource;

    [SerializeField] Transform speechBubbleTransform;

    /// <summary>
    /// When set, IdleState stops choosing new activities and also skips its go-home check, so the
    /// customer stays where it is.
    /// </summary>
    public bool stayIdle { get; set; }

    /// <summary>
    /// True only between IdleState's OnEnter and OnLeave.
    /// </summary>
    public bool isIdle { get; private set; }

    /// <summary>
    /// Full GameObject name, captured in Start before the name is shortened.
    /// </summary>
    public string qualifiedName { get; private set;}

    [TweakableField(TweakableField.Options.SHARED), SerializeField, HideInInspector] float excitementFromPainting = 0.4f;

    /// <summary>
    /// Passed by value to the nested states so they can reach this controller and its persona, and
    /// call the private GetPainting and EvaluatePainting through delegates.
    /// </summary>
    struct AIContext {
        public AICustomerController aiController;
        public AICustomerPersona aiPersona;
        public Func<Transform> getLookableFunc;
        public Func<Transform, AICustomerPersona.EvaluationResult> evaluatePaintingFunc; 
    }

	void Start ()
	{
        // The full name is kept, then everything up to the last dot is stripped: "A.B.C" becomes
        // "C". A name without a dot stays whole because LastIndexOf returns -1.
        qualifiedName = name;
        name = name.Substring(name.LastIndexOf(".") + 1);

		agentActionSystem = GetComponent<AgentActionSystem>();
		agentPersona = GetComponent<AICustomerPersona> ();
        agentSoundPlayer = GetComponent<CustomerSoundPlayer>();
        idleSpotSelector = GetComponent<IdleSpotSelector>();

        AIContext aiContext = new AIContext() {
            aiController = this,
            getLookableFunc = GetPainting,
            evaluatePaintingFunc = EvaluatePainting,
            aiPersona = agentPersona
        };

		// Both objectives share one AIContext; the entry walk is pushed after the idle state.
		agentActionSystem.PushObjective (new IdleState(aiContext));
		agentActionSystem.PushObjective (new AgentCoroutineState(Enter));
	}

    public void PlaySound(AudioClip[] clips) 
    {
        // An empty array plays nothing; the int overload of Random.Range excludes its upper bound,
        // so any index from 0 to Length-1 can be chosen.
        if(clips.Length > 0) 
        {
            bellSource.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
            bellSource.Play();
        }
    }

    /// <summary>
    /// Walks the customer in along the act's NavPath by setting the transform directly each frame,
    /// with a small random sideways sway. The Exit lock is awaited and then held for the whole
    /// walk. The agent, animator and action system are disabled so nothing else moves the
    /// transform; at the end they are re-enabled and the lock is released.
    /// </summary>
    IEnumerator Enter(AgentActionSystem.State.Context context)
    {
        Exit ex = GameObject.FindGameObjectWithTag("Exit").GetComponent<Exit>();
        // Waits one frame at a time until no other customer holds the Exit lock.
        while(ex.locked) {
            yield return null;
        }
        ex.locked = true;
        Transform[] nodes = ActManager.inst.GetComponentInChildren<NavPath>().path;
        // The Animator is given the navmesh speed directly because the AgentAnimator is turned off
        // on the next line.
        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);
        GetComponent<AgentAnimator>().enabled = false;
        agentActionSystem.enabled = false;
        GetComponent<NavMeshAgent>().enabled = false;
        // The int overload makes a 1, 2 or 3, the number of half-waves of the sway over the whole
        // route; b and c scale the nested sine arguments.
        float a = UnityEngine.Random.Range(1, 4);
        float b = UnityEngine.Random.Range(0.1f, 0.8f);
        float c = UnityEngine.Random.Range(0.1f, 1.5f);

		float speed = GetComponent<NavMeshAgent>().speed;

        // Route length is the sum of node-to-node distances; the first iteration adds zero because
        // last0 starts at nodes[0].
        float totDist = 0;
        Vector3 last0 = nodes[0].position;
        foreach(Transform node in nodes) {
            totDist += Vector3.Distance(last0, node.position);
            last0 = node.position;
        }

        float epoch = Time.time;
        Vector3 last = transform.position;
		foreach (Transform node in nodes) {
			float dist = Vector3.Distance (last, node.position);
			// elapsed is the fraction of the segment covered. With speed 1.5 and a 3-unit segment,
			// timeScale is 0.5 and elapsed reaches 1 after 2 seconds. A zero-length segment gives
			// an infinite or NaN value, so its loop body does not run.
			float timeScale = speed / dist;
			float start = Time.time;

			float elapsed = 0f;
			while ((elapsed = (Time.time - start) * timeScale) < 1.0f) {
                // totElapsed is the fraction of the whole route walked, so the sway stays
                // continuous across segment boundaries.
                float totElapsed = (Time.time-epoch)*speed/totDist;
                Vector3 target = Vector3.Lerp (last, node.position, elapsed);
                Vector3 dir = (node.position - last);
                // The offset is horizontal and perpendicular to the segment; the outer sine is
                // bounded by 1, so the sway never exceeds 0.13 units to either side.
                Vector3 posOffset = Vector3.Cross(dir.normalized, Vector3.up) * Mathf.Sin(Mathf.Sin(Mathf.Sin(totElapsed*a*Mathf.PI)*b*Mathf.PI)*c*Mathf.PI) * 0.13f;
                Vector3 orient = (node.position - last);
                // Removing the vertical component makes the customer only turn toward the next
                // node, never pitch up or down.
                orient = orient - Vector3.Project(orient, Vector3.up);
                transform.rotation = Quaternion.LookRotation(orient.normalized, Vector3.up);
				transform.position = target + posOffset;
				yield return null;
			}
			// The next segment starts from the node itself, not from the swayed position.
			last = node.position;
		}
		agentActionSystem.enabled = true;
		GetComponent<NavMeshAgent>().enabled = true;
		GetComponent<AgentAnimator>().enabled = true;
		ex.locked = false;
	}

    /// <summary>
    /// Runs the same scripted walk as Enter over the NavPath in reverse, and is used by ExitState
    /// to walk the customer out. It does not touch the Exit lock; GoHomeState takes the lock when
    /// it is constructed and releases it in its OnLeave.
    /// </summary>
    IEnumerator Leave()
    {
		// Disable everything except our travel manager stuff
		GetComponent<AgentAnimator>().enabled = false;
		agentActionSystem.enabled = false;
		// The route is reversed so the customer retraces the entry path from its far end.
		Transform[] nodes = ActManager.inst.GetComponentInChildren<NavPath>().path.Reverse().ToArray();
		GetComponent<NavMeshAgent> ().enabled = false;
        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);
        float a = UnityEngine.Random.Range(1, 4);
        float b = UnityEngine.Random.Range(0.1f, 0.8f);
        float c = UnityEngine.Random.Range(0.1f, 1.5f);

		float speed = GetComponent<NavMeshAgent>().speed;

        float totDist = 0;
        Vector3 last0 = nodes[0].position;
        foreach(Transform node in nodes) {
            totDist += Vector3.Distance(last0, node.position);
            last0 = node.position;
        }

		float epoch = Time.time;
        Vector3 last = transform.position;
		foreach (Transform node in nodes) {
			float dist = Vector3.Distance (last, node.position);
			float timeScale = speed / dist;
			float start = Time.time;

            float elapsed = 0f;
            while ((elapsed = (Time.time - start) * timeScale) < 1.0f) {
                float totElapsed = (Time.time-epoch)*speed/totDist;
                Vector3 target = Vector3.Lerp (last, node.position, elapsed);
                Vector3 dir = (node.position - last);
                Vector3 posOffset = Vector3.Cross(dir.normalized, Vector3.up) * Mathf.Sin(Mathf.Sin(Mathf.Sin(totElapsed*a*Mathf.PI)*b*Mathf.PI)*c*Mathf.PI) * 0.13f;
                Vector3 orient = (node.position - last);
                orient = orient - Vector3.Project(orient, Vector3.up);
                transform.rotation = Quaternion.LookRotation(orient.normalized, Vector3.up);
				transform.position = target + posOffset;
				yield return null;
			}
			last = node.position;
		}
		agentActionSystem.enabled = true;
        GetComponent<AgentAnimator>().enabled = true;
    }

    /// <summary>
    /// Pushes excitement far below zero, so IdleState sends the customer home once the Exit is
    /// free, whatever it gains afterwards.
    /// </summary>
    void OnDayOver() {
        agentPersona.excitement = -5000f;
    }

    void Update() {
        // Drains 0.03 per second: a starting excitement of 0.8 to 1.4 reaches zero after about 27
        // to 47 seconds if no paintings are seen.
        agentPersona.excitement -= Time.deltaTime * 0.03f;
    }

    /// <summary>
    /// Picks at random a painting that is present, interactable, has a valid score and has not been
    /// picked for this customer before, and records it. When none qualifies, excitement drops by
    /// 0.1 and null is returned, so failed searches hasten going home.
    /// </summary>
    Transform GetPainting() {
        var paintings = FindObjectsOfType<InteractablePainting>()
            .Where(p =>
                p.container.hasPainting &&
                p.IsInteractable() &&
                p.container.GetPainting().score.valid &&
                !paintingsLookedAt.Contains(p.container.GetPainting().GetInstanceID()))
            .ToArray();

        if(paintings.Length > 0) {
            var painting = paintings[UnityEngine.Random.Range(0, paintings.Length)];
            paintingsLookedAt.Add(painting.container.GetPainting().GetInstanceID());
            return painting.transform;
        }
        agentPersona.excitement -= 0.1f;
        return null;
    }

    /// <summary>
    /// Runs the persona's scripted evaluation and then raises excitement. With the default 0.4, a
    /// painting it wants to buy adds 0.8 and any other painting adds 0.08. This is called from
    /// ObservePaintingState's constructor, so it runs when the visit is chosen, not when the
    /// customer arrives.
    /// </summary>
    AICustomerPersona.EvaluationResult EvaluatePainting(Transform painting) {
        AICustomerPersona.EvaluationResult result = agentPersona.EvaluatePainting(painting.GetComponent<InteractablePainting>().container.GetPainting());
        agentPersona.excitement += excitementFromPainting * (result.buying ? 2 : 0.2f);
        return result;
    }

    /// <summary>
    /// The default objective between activities; its Update and LateUpdate always return true.
    /// Update counts down a short random wait. Once the wait expires, LateUpdate pushes either a
    /// walk to an idle spot or a painting visit. Separately, it pushes GoHomeState whenever
    /// excitement is negative and the Exit is unlocked.
    /// </summary>
    class IdleState : AgentActionSystem.State {
        AIContext aiContext;
        float wait;

        public IdleState( AIContext aiContext ) {
            this.aiContext = aiContext;
        }

        public override bool Update(Context context) {
            wait -= Time.deltaTime;
            return true;
        }

        public override bool LateUpdate(Context context) {
            // Returning before the excitement check means a customer held idle also never leaves.
            if(aiContext.aiController.stayIdle) {
                return true;
            }
            if(wait <= 0) {
                // Picks 0 or 1 with equal chance.
                switch(UnityEngine.Random.Range(0, 2)) {
                    case 0:
                        context.stateMachine.PushObjective(
                            new AgentMoveToState(
                                context.navAgent.GetComponent<IdleSpotSelector>().GetSpot()
                            )
                        );
                        break;
                    case 1:
                        Transform painting = aiContext.getLookableFunc();
                        InteractablePainting intPainting = null;
                        // The assignment inside the condition fetches the InteractablePainting
                        // once and checks that it still holds a painting; otherwise an empty
                        // objective is pushed.
                        if(painting != null
                        && (intPainting = painting.GetComponent<InteractablePainting>()) != null
                        && intPainting.container.hasPainting
                        ) {
                            context.stateMachine.PushObjective(
                                new LookAtState(intPainting, aiContext)
                            );
                        }
                        else {
                            context.stateMachine.PushObjective(new AgentEmptyState());
                        }
                        break;
                    default:
                        context.stateMachine.PushObjective(new AgentEmptyState());
                        break;
                }
            }

            // The unlocked check matters because GoHomeState locks the Exit as soon as it is
            // constructed, so only one customer at a time starts heading home.
            if(aiContext.aiPersona.excitement < 0 && !GameObject.FindWithTag("Exit").GetComponent<Exit>().locked) {
                context.stateMachine.PushObjective(new GoHomeState());
            }
            return true;
        }

        /// <summary>
        /// A fresh wait of 0.3 to 1 second is drawn each time the state is entered.
        /// </summary>
        public override void OnEnter(Context context) {
            aiContext.aiController.isIdle = true;
            wait = UnityEngine.Random.Range(0.3f, 1f);
        }

        public override void OnLeave(Context context) {
            aiContext.aiController.isIdle = false;
        }

        /// <summary>
        /// insideUnitCircle's y is mapped onto z, so the offset, a unit-circle point scaled by 1 to
        /// 5, stays on the ground plane.
        /// </summary>
        static Vector3 GetRandomPoint(AIContext context) {
            Vector2 insideUnit = UnityEngine.Random.insideUnitCircle;
            Vector3 offset = new Vector3(insideUnit.x, 0, insideUnit.y);

            return context.aiController.transform.position + offset * UnityEngine.Random.Range(1f, 5f);
        }
    }

    /// <summary>
    /// Walks to the Exit's position by forwarding every update to an embedded AgentMoveToState,
    /// then hands over to ExitState. The Exit stays locked from construction until this state is
    /// left.
    /// </summary>
    class GoHomeState : AgentActionSystem.State {
        AgentMoveToState moveState;
        bool finished;
        Exit exit;

        public GoHomeState() {
            GameObject exitGO = GameObject.FindWithTag("Exit");
            exit = exitGO.GetComponent<Exit>();
            exit.locked = true;
            moveState = new AgentMoveToState(exitGO.transform.position);
        }

        public override bool Update(Context context) {
            // finished latches: once the move state returns false from any update, it stays true.
            finished |= !moveState.Update(context);
            return true;
        }

        public override bool FixedUpdate(Context context) {
            finished |= !moveState.FixedUpdate(context);
            return true;
        }

        public override bool LateUpdate(Context context) {
            finished |= !moveState.LateUpdate(context);
            // On arrival, ExitState is pushed, and returning false ends this state.
            if(finished) {
                context.stateMachine.PushObjective(new ExitState());
            }
            return !finished;
        }

        public override void OnEnter(Context context) {
            moveState.OnEnter(context);
        }

        public override void OnLeave(Context context) {
            moveState.OnLeave(context);
            exit.locked = false;
        }
    }

    /// <summary>
    /// Runs the controller's Leave walk as its coroutine and destroys the customer object when the
    /// state is left.
    /// </summary>
    class ExitState : AgentCoroutineState {
        public ExitState() : base(null) {
        }

        protected override IEnumerator Coroutine(Context context) {
            // Leave is started on the controller itself and yielded on, so this coroutine waits
            // until the walk finishes.
            yield return context.stateMachine.GetComponent<AICustomerController>().StartCoroutine(context.stateMachine.GetComponent<AICustomerController>().Leave());
        }

        public override void OnEnter(Context context) {
            base.OnEnter(context);
        }

        public override void OnLeave(Context context) {
            // Destroys the GameObject that carries the context's NavMeshAgent.
            GameObject.Destroy(context.navAgent.gameObject);
        }
    }

	/// <summary>
	/// Moves the agent forward at its navmesh speed while turning at its angular speed, which
	/// traces a circle: at 3.5 units per second and 120 degrees per second, the radius is about 1.7
	/// units.
	/// </summary>
	class WanderState : AgentActionSystem.State
	{
        bool failed;

		public WanderState (AIContext context)
		{
		}

		public override bool Update(Context context)
		{
			context.navAgent.Move (context.navAgent.transform.forward * Time.deltaTime * context.navAgent.speed);
			context.navAgent.transform.rotation = Quaternion.AngleAxis (Time.deltaTime * context.navAgent.angularSpeed, Vector3.up) * context.navAgent.transform.rotation;

            return !failed;
        }

		public override bool FixedUpdate(Context context)
		{
            return !failed;
        }

		public override bool LateUpdate(Context context)
		{
            return !failed;
        }

        public override void OnEnter(Context context)
		{
		}

		static Vector3 GetRandomPoint(AIContext context)
		{
			Vector3 offset = UnityEngine.Random.insideUnitCircle;
			return context.aiController.transform.position + offset * UnityEngine.Random.Range (1f, 5f);
		}
	}

    /// <summary>
    /// Completes a sale in OnEnter and ends on its first LateUpdate by returning false. The price
    /// and fame gain come from the persona's evaluation.
    /// </summary>
    class TakePaintingState : AgentStateSequence {
        Transform target;
        AIContext aiContext;
        int price;
        float fameGain;

        public TakePaintingState(Transform target, AIContext aiContext, int price, float fameGain) : base() {
            this.target = target;
            this.aiContext = aiContext;
            this.price = price;
            this.fameGain = fameGain;
        }

        public override bool LateUpdate(Context context) {
            return false;
        }

        public override void OnEnter(Context context) {
            // DontRequireReceiver means no error is raised if nothing under the register handles
            // OnPaintingSold.
            FindObjectOfType<InteractableRegister>().BroadcastMessage("OnPaintingSold", SendMessageOptions.DontRequireReceiver);
            Player.Instance.steam.IncrementPaintingsSold ();
          
            // An achievement is granted for a single sale above 9000.
            if (price > 9000) {
           	   Player.Instance.steam.SetUserAchievement(SteamIntegration.Achivement.Earn9000OnPainting);
            }

            Painting bought = target.GetComponent<InteractablePainting>().container.TakePainting();

            // The notification text is formatted with the painting's name and price, and the
            // painting's full source texture is shown as a sprite with a centred pivot.
            NotificationInstance notif = UISystem.instance.speechManager.
                CreateTimedNotification(
                    UISystem.instance.speechManager.transactionTitle,
                    string.Format(UISystem.instance.speechManager.transactionText, bought.score.name, price),
                    6,
                    InformationInstance.NotificationType.Info,
                    Sprite.Create(bought.source, new Rect(0, 0, bought.source.width, bought.source.height), Vector2.one * 0.5f)
                );
            notif.StartCoroutine((notif as InformationInstance).PlaySequenceThenDestroyTexture(null));

            string eventName = "onSoldPainting";
            // The analytics payload holds the painting's score components plus the buying
            // persona's object name.
            Dictionary<string, object> eventParams = new Dictionary<string, object>() {
                { "originality", bought.score.originality },
                { "colorComplexity", bought.score.colorComplexity },
                { "brushStrokes", bought.score.brushStrokes },
                { "brushVelocity",  bought.score.brushVelocity },
                { "timeSpent", bought.score.timeSpent },
                { "complementaryColor", bought.score.complementaryColor },
                { "buyer", aiContext.aiPersona.name }
            };
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventParams);

            Player.Instance.economy.AddTransaction(price, Player.Instance.economy.PaintingsSalesCategoryName, bought.score.name);

            // The buyer's faction gets the full fame gain and its parent faction 20%: a gain of
            // 0.05 with factor 1 adds 0.05 and 0.01.
            Player.Instance.AddFame(aiContext.aiPersona.faction, fameGain * aiContext.aiPersona.fameGainFactor);
            Player.Instance.AddFame(aiContext.aiPersona.parentFaction, fameGain * 0.2f * aiContext.aiPersona.fameGainFactor);
            Player.Instance.AddHistoricalPainting(bought);
            // The game is saved after the painting joins the history and before its GameObject is
            // destroyed.
            Player.Instance.SaveGame();

            Destroy(bought.gameObject);
            target = null;
        }
    }

    /// <summary>
    /// Sequence for one painting visit: walk to a vantage point, turn to face the painting, observe
    /// and maybe bid, then a final custom step. That step ends at once, and on leaving it sends
    /// OnAgentEndInteract to the painting. OnAgentBeginInteract is sent from the constructor, so
    /// the painting is told when the visit is chosen, before the customer walks over.
    /// </summary>
    class LookAtState : AgentStateSequence {
        Transform target;
        Func<Transform, bool> evaluatePainting;

        public LookAtState(InteractablePainting target, AIContext aiContext) : base(
            new AgentMoveToState(GetVantagePoint(target.transform)),
            new AgentTurnToFaceState(target.transform.position),
            new ObservePaintingState(target, aiContext),
            new AgentEmptyState(),
            new AgentCustomState() {
                onLateUpdate = new CommandB() { func = (context, obj) => { return false; } },
                onLeave = new Command() { func = (context, obj) => { UnityEngine.Debug.Log("Agent_EndingInteraction");  target.SendMessage("OnAgentEndInteract"); } }
            }
        ) {
			this.target = target.transform;
			target.SendMessage ("OnAgentBeginInteract");
        }

        public override void OnLeave(Context context) {
            UnityEngine.Debug.Log("Agent_Left_LookAt_State");
            base.OnLeave (context);   
        }

        /// <summary>
        /// A point 0.8 to 1.7 units in front of the painting along its forward axis, swung up to 18
        /// degrees either side around the vertical.
        /// </summary>
        static Vector3 GetVantagePoint(Transform target) {
            return target.position + (Quaternion.AngleAxis(UnityEngine.Random.Range(-18f, 18f), Vector3.up) * target.forward * UnityEngine.Random.Range(0.8f, 1.7f));
        }
    }

    /// <summary>
    /// Shows the customer's reaction to a painting that was judged in the constructor. A rejection
    /// plays a disgusted animation and a speech bubble. A wish to buy opens a bid dialog, and only
    /// an accepted bid leaves buying true, which makes OnLeave charge the budget and push the
    /// prepared purchase sequence.
    /// </summary>
    class ObservePaintingState : AgentCoroutineState {
        AgentActionSystem.State internalState;
        Transform speechBubbleTransform;
        AICustomerPersona.EvaluationResult evalResult;
        
        Sprite authorImage;
        Texture paintingTexture;
        AIContext aiContext;

        public ObservePaintingState(InteractablePainting painting, AIContext aiContext) : base(null) {
            speechBubbleTransform = aiContext.aiController.speechBubbleTransform;

            evalResult = aiContext.evaluatePaintingFunc(painting.transform);

            // Prepared purchase: play the TakePainting animation, run TakePaintingState with the
            // bid and fame gain, then a step that ends at once. It is pushed only from OnLeave.
            internalState = new AgentStateSequence
                (
                    new AgentPlayAnimationState("TakePainting", "TakePainting", aiContext.aiController.GetComponentInChildren<Animator>()),
                    new TakePaintingState(painting.transform, aiContext, evalResult.bid, evalResult.fameGain),
                    new AgentCustomState() {
                        onLateUpdate = new CommandB() { func = (context, obj) => { return false; } }
                    }
                );
            
            paintingTexture = painting.container.GetPainting().source;
            authorImage = aiContext.aiPersona.authorImage;
            this.aiContext = aiContext;
        }

        protected override IEnumerator Coroutine(Context context) {
            if(!evalResult.buying) {
                context.navAgent.GetComponentInChildren<Animator>().SetTrigger("Disgusted");
                aiContext.aiController.agentSoundPlayer.PlayNegativeSound();
                // Bubble duration is computed in float because 2.7f is multiplied first: 56
                // characters give 3 + 151.2 / 14 = 13.8.
                SpeechBubbleInstance bubble = UISystem.instance.speechManager.
                    CreateTimedBubble(context.stateMachine.gameObject.name,
                    evalResult.dialogue,
                    3 + 2.7f * evalResult.dialogue.Length / 14,
                    authorImage
                );
                bubble.SetPainting(paintingTexture);
                yield return bubble.StartCoroutine(bubble.PlaySequence(speechBubbleTransform));
            }
            else {
                aiContext.aiController.agentSoundPlayer.PlayPositiveSound();
                bool accepted = false;
                // The callback stores the player's decision in accepted, which is read after the
                // bid sequence has played.
                BidInstance bubble = UISystem.instance.speechManager.CreateTimedBid(
                    context.stateMachine.gameObject.name,
                    evalResult.dialogue,
                    authorImage,
                    paintingTexture,
                    24,
                    evalResult.bid,
                    (bid) => {return accepted = bid.accepted;}
                );
                yield return bubble.StartCoroutine(bubble.PlaySequence(speechBubbleTransform));

                // A declined bid sets buying to false, so OnLeave neither charges the budget nor
                // starts the purchase; the customer then waits 2 seconds.
                if(!accepted) {
                    if(aiContext.aiPersona.faction == AICustomerPersona.Faction.Hipster)
                        Player.Instance.steam.SetUserAchievement(SteamIntegration.Achivement.BManRejected);
                    Player.Instance.steam.IncrementRejections ();
                    context.navAgent.GetComponentInChildren<Animator>().SetTrigger("Disgusted");
                    evalResult.buying = false;
                    yield return new WaitForSeconds(2f);
                }
            }
        }

        public override void OnLeave(Context context) {
            if(evalResult.buying) {
                // The bid is deducted first; if the budget goes below zero, excitement is set to
                // -1000, so the customer goes home from idle once the Exit is free.
                aiContext.aiPersona.budget -= evalResult.bid;
                if(aiContext.aiPersona.budget < 0) {
                    aiContext.aiPersona.excitement = -1000f;
                }
                aiContext.aiController.agentSoundPlayer.PlaycustomerBuySound();
                context.stateMachine.PushObjective(internalState);
            }
        }
    }
}
