/*
 * Base class for feed notifications: a manager sets feedDisplayTargetY, reads height to stack
 * items, and calls Cancel, while subclasses override PlaySequence and Cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NotificationInstance : MonoBehaviour
{
    [HideInInspector]
    public float feedDisplayTargetY;

    [SerializeField]
    protected AnimationCurve popupCurve;

    public bool IsBeingHeld { get; protected set; }
    [HideInInspector]
    public float duration = 1.5f;
    [SerializeField]
    protected float popupTime = 0.5f;
    public RectTransform popupBubble;

    /// <summary>
    /// This is the scaled height, so a bubble shrunk to zero during its popup takes up no space in
    /// the feed.
    /// </summary>
    public float height { get { return popupBubble.sizeDelta.y * popupBubble.localScale.y; } }

    public virtual IEnumerator PlaySequence(Transform followPoint = null)
    {
        yield return null;
    }
    public virtual void Cancel()
    {
    }
}
