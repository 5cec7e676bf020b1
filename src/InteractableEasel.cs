/*
 * An easel that agents paint on, and the owner of the current child Painting. OnAgentInteract
 * queues a state that pans the camera, pushes the EASEL panel and starts a CanvasPainterUI
 * session. When the session reports its CompletionResult, the state either sends the agent to walk
 * to an InteractablePainting and interact with it, or saves the game and resets the camera.
 * StartNewPainting, TrashCurrentPainting and TakeCurrentPainting create, destroy and detach the
 * Painting kept under this transform.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Scripts/Interactable/Easel")]
public class InteractableEasel : AgentInteractable
{
    /// <summary>
    /// Painting created by StartNewPainting and cleared by TakeCurrentPainting.
    /// </summary>
    public Painting painting;
    public Transform camLookPoint;

    private bool onceSelected;

    private bool onceInteracted;
    private bool firstPainting;
	public Transform camPlacementPoint;
    
    /// <summary>
    /// Mesh handed to Painting.Create for each new painting.
    /// </summary>
    [SerializeField] private Mesh canvasMesh;

    public Mesh CanvasMesh
    { 
        get
        {
            return canvasMesh;
        }
    }

    void Start()
    {
        
    }

    public override void OnSelectBegin()
    {
        base.OnSelectBegin();
        onceSelected = true;
    }

    /// <summary>
    /// Returns false once a painting has been started here; before that it triggers the selection
    /// highlight and returns true.
    /// </summary>
    public bool DoHighlight()
    {
        if (onceInteracted)
        {
            return false;
        }
        OnSelectBegin();
        return true;
    }

    public void StartNewPainting()
    {
        onceInteracted = true;
        // Removes any painting already on the easel before the new one is made.
        if (GetComponentInChildren<Painting>())
        {
            Destroy(GetComponentInChildren<Painting>().gameObject);
        }

        if (!firstPainting)
        {
            firstPainting = true;
        }

        // The new painting is parented to the easel and placed at its origin with no local
        // rotation.
        Painting newPainting = Painting.Create(canvasMesh);
        newPainting.transform.parent = transform;
        newPainting.transform.localPosition = Vector3.zero;
        newPainting.transform.localRotation = Quaternion.identity;
        painting = newPainting;
    }

    public void TrashCurrentPainting()
    {
        Painting currentPainting;
        // Destroys the child Painting found on the easel, if there is one.
        if ((currentPainting = GetComponentInChildren<Painting>()) != null)
        {
            Destroy(currentPainting.gameObject);
        }
    }

    public Painting TakeCurrentPainting()
    {
        // Requires painting to be set; the painting is moved to the scene root and the easel stops
        // referencing it.
        Painting retPaint = painting;
        painting = null;
        retPaint.transform.parent = null;
        return retPaint;
    }

    /// <summary>
    /// Queued state that keeps the agent busy until the easel UI finishes.
    /// </summary>
    class AgentInteractionState : AgentActionSystem.State
    {
        AgentInteractionContext iContext;
        InteractableEasel easel;
        bool finished;

        public AgentInteractionState(InteractableEasel easel, AgentInteractionContext context)
        {
            this.iContext = context;
            this.easel = easel;
        }

        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            // Returning true keeps this state active; it ends on the first LateUpdate after
            // OnFinished.
            return !finished;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            // Pan the camera towards camLookPoint
            CameraController.main.PanTowards(easel.camLookPoint.transform, CameraController.RotationBlendMode.BlendFromToOnly, 1.0f);

            // Push the easelEditor panel
            UISystem.instance.PushPanelState(UISystem.Panel.EASEL);
            var easelEditor = UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, true);

            // Initialize the drawing session
            easelEditor.BeginSession(iContext, easel, OnFinished);
        }

        public override void OnLeave(AgentActionSystem.State.Context context)
        {
            
        }
        
        void OnFinished(InteractableEasel.CompletionResult result)
        {
            finished = true;

            // With a placement location, that painting is first marked as occupied and then the
            // walk to it is queued.
            if (result.paintingPlacementLocation != null)
            {
                result.paintingPlacementLocation.SendMessage("OnAgentBeginInteract");

                // The agent navigates again for the walk (the interaction had made it an obstacle),
                // with avoidance priority 0 until it returns to 50 on arrival; each
                // custom state returns false from LateUpdate so the sequence advances after one
                // frame.
                iContext.actionQueue.QueueAction(new AgentStateSequence(
                    new AgentCustomState() { onEnter = new Command() { func = (ctx, o) => { ctx.navAgent.GetComponent<NavMeshObstacle>().enabled = false; ctx.navAgent.enabled = true; ctx.navAgent.avoidancePriority = 0; } }, onLateUpdate = new CommandB() { func = (ctx, o) => false } },
                    new AgentMoveToState(result.paintingPlacementLocation.interactionPoint),
                    new AgentTurnToMatchRotation(result.paintingPlacementLocation.GetInteractionRotation(iContext.agent)),
                    new AgentCustomState() { onEnter = new Command() { func = (ctx, o) => ctx.navAgent.avoidancePriority = 50 }, onLateUpdate = new CommandB() { func = (ctx, o) => false } },
                    new PayForwardState() { iContext = iContext, target = result.paintingPlacementLocation }
                    ));
            }
            else
            {
                // Without a placement location, the game is saved and the camera returns over one
                // second.
                MonoSingleton<Player>.Instance.SaveGame();
                CameraController.main.ResetCam(1.0f);
            }
        }

        /// <summary>
        /// Last step of the walk: switches the agent from navigation back to obstacle, starts the
        /// painting's interaction with the same context, and finishes after one frame.
        /// </summary>
        class PayForwardState : AgentActionSystem.State
        {
            public InteractablePainting target;
            public AgentInteractionContext iContext;
            public override bool LateUpdate(AgentActionSystem.State.Context context)
            {
                context.navAgent.enabled = false;
                context.navAgent.GetComponent<NavMeshObstacle>().enabled = true;
                // InteractablePainting queues its inspector state only for agents tagged Player.
                target.SendMessage("OnAgentInteract", iContext);
                return false;
            }
        }
    }

    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        // Each interaction queues a fresh state bound to this easel and context.
        context.actionQueue.QueueAction(new AgentInteractionState(this, context));
    }

    /// <summary>
    /// Result passed back from the easel UI; a null placement location means there is no follow-up
    /// walk.
    /// </summary>
    public class CompletionResult
    {
        public InteractablePainting paintingPlacementLocation;
    }
}
