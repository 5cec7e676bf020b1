/*
 * Base component for objects a character can interact with. It gives the spot and facing a
 * character should use, a lock flag that decides whether interaction is allowed, and an outline
 * highlight. Awake collects every renderer under the object's root, and each frame the outline
 * width eases toward a target that selection begin and end set to 1 or 0. Subclasses override the
 * interaction hook to queue their own behaviour.
 */
using UnityEngine;
using System.Linq;

public class AgentInteractionContext
{
    public Transform agent { get; set; }
    public MainCharacterController.AgentActionQueue actionQueue;
}

[AddComponentMenu("")]
public class AgentInteractable : MonoBehaviour
{
    //can place a child transform here, which characters will stand in front of while interacting with this object; otherwise, the object's location is used
    [SerializeField]
    [Tooltip("Where the character should stand when interacting")]
    private Transform interactionTransform;

    protected Shader[] shaders;
    protected Renderer[] renderers;

    public Vector3 interactionPoint
    {
        get
        {
            return interactionTransform != null ? interactionTransform.position : transform.position;
        }
    }

    [ShowInInspector]
    public bool isLocked
    {
        get;
        set;
    }

    protected virtual void Awake()
    {
        RegenerateMaterialList();
    }

    protected virtual void RegenerateMaterialList()
    {
        // Climbs to the topmost ancestor, so renderers on sibling parts of the same hierarchy are
        // highlighted too, not only this object's children.
        var current = transform;
        while (current.parent != null) current = current.parent;
        renderers = current.GetComponentsInChildren<Renderer>();
        shaders = new System.Collections.Generic.List<Renderer>(renderers).ConvertAll(x => x.material.shader).ToArray();
    }

    private float highlightTarget;
    private float currentHighlight;

    protected virtual void Update()
    {
        // Exponential easing closes deltaTime*5 of the remaining gap each frame, about 8% per
        // frame at 60 fps, so the outline settles within roughly a second.
        currentHighlight = Mathf.Lerp(currentHighlight, highlightTarget, Time.deltaTime * 5.0f);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.SetFloat("_OutlineWidthBooster2000", currentHighlight);
        }
    }

    public virtual void OnSelectBegin()
    {
        highlightTarget = 1;
    }

    public void OnSelectEnd()
    {
        highlightTarget = 0;
    }

    public Quaternion GetInteractionRotation(Transform from)
    {
        if (interactionTransform != null)
        {
            return interactionTransform.rotation;
        }

        // Without an interaction transform, the character faces from its own position toward this
        // object, including any height difference.
        return Quaternion.LookRotation((transform.position - from.position).normalized, Vector3.up);
    }

    protected virtual void OnAgentInteract(AgentInteractionContext context)
    {
    }

    public virtual bool IsInteractable()
    {
        return !isLocked;
    }
}
