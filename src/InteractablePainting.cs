/*
 * A painting slot that agents can inspect. It holds a PaintingContainer built in Awake and counts
 * as interactable only while that container has a painting and no agent is marked as interacting.
 * OnAgentBeginInteract and OnAgentEndInteract set and clear that mark, and the easel sends the
 * first one by message. A Player interaction pushes the inspector panel and pans the camera to
 * cameraViewPoint; when the inspector finishes, it saves, clears the mark, pops the panel and
 * resets the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Scripts/Interactable/IPainting")]
public class InteractablePainting : AgentInteractable
{
    public PaintingContainer container { get; private set; }
    [SerializeField] private Transform cameraViewPoint;

    bool isSomeoneInteracting;

    protected override void Awake()
    {
        base.Awake();
        container = new PaintingContainer(transform);
    }

    void Start()
    {
    }

    protected override void RegenerateMaterialList()
    {
        // Collects renderers from the parent's whole hierarchy, so renderers of siblings are
        // included; reading material gives each renderer its own material instance.
        var rootTransform = transform.parent;
        renderers = rootTransform.GetComponentsInChildren<Renderer>();
        shaders = new List<Renderer>(renderers).ConvertAll(x => x.material.shader).ToArray();
    }

    public override bool IsInteractable()
    {
        return base.IsInteractable() && container.hasPainting && !isSomeoneInteracting;
    }

    void OnAgentBeginInteract()
    {
        isSomeoneInteracting = true;
        Debug.Log("Agent begin interact" + isSomeoneInteracting);
    }

    void OnAgentEndInteract()
    {
        isSomeoneInteracting = false;

        Debug.Log("SOMEONE END INTERACT");
    }

    class PlayerInteractionState : AgentActionSystem.State
    {
        AgentInteractionContext iContext;
        InteractablePainting painting;
        Vector3 oldCamPos;
        Quaternion oldCamRot;
        bool finished;

        public PlayerInteractionState(AgentInteractionContext context, InteractablePainting painting)
        {
            this.iContext = context;
            this.painting = painting;
        }

        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            // Stays active until OnFinished runs.
            return !finished;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            UISystem.instance.PushPanelState(UISystem.Panel.PAINTING_INSPECTOR);
            var inspectorUI = UISystem.instance.GetPanel<PaintingInspectorUI>(UISystem.Panel.PAINTING_INSPECTOR, true);
            
            oldCamPos = CameraController.main.transform.position;
            oldCamRot = CameraController.main.transform.rotation;

            CameraController.main.PanTowards(painting.cameraViewPoint, CameraController.RotationBlendMode.BlendWithPath, 1.0f);
            inspectorUI.BeginSession(iContext, painting, OnFinished);
        }

        void OnFinished()
        {
            // The game is saved before the mark is cleared and the panel popped; finished is set
            // last, which ends the state on its next LateUpdate.
            MonoSingleton<Player>.Instance.SaveGame();
            painting.OnAgentEndInteract();
            UISystem.instance.PopPanelState();
            CameraController.main.ResetCam(1.0f);
            finished = true;
        }
    }

    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        // Agents not tagged Player are ignored.
        if (context.agent.CompareTag("Player"))
        {
            context.actionQueue.QueueAction(new PlayerInteractionState(context, this));
        }
    }
}
