/*
 * Runs a notification bubble with a header, body text, a type icon and a context image, animated
 * with the popup fields and curve inherited from NotificationInstance. Create and CreateIndefinite
 * clone the prefab and configure it through Setup, and the caller then runs PlaySequence as a
 * coroutine. The sequence scales the bubble in, eases it toward its feed position and scales it
 * out when its time is up, or fades it out early once it is canceled; either way it reports
 * OnBubbleLifeTimeEnd upwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class InformationInstance : NotificationInstance {
    public enum NotificationType {
        Info, Warning, Critical
    }

    [SerializeField]
    private float baseHeight = 100;

    [SerializeField]
    private Image notificationTypeImage;
    [SerializeField]
    private Image contentContextImage;

    [SerializeField]
    private Text header;
    [SerializeField]
    private Text content;
    [SerializeField]
    private Button okButton;

    private bool cancelable;
    private bool indefinite;
    private float minHeight;
    private UnityAction onClose;
    private bool canceled;
    private bool killTextureOnLifetimeEnd = false;

    void Update() {
        // The height follows the text: a base of 100 plus content of 60 gives 160, unless the
        // height recorded in Setup is larger.
        popupBubble.sizeDelta = new Vector2(popupBubble.sizeDelta.x, Mathf.Max(minHeight, baseHeight + content.rectTransform.rect.height));
    }

    private void Setup(string header, string content, NotificationType type, Sprite context, float duration, bool cancelable) {
        // Records the prefab's starting bubble height before any text is set, to serve as Update's
        // lower bound.
        minHeight = popupBubble.sizeDelta.y;
        this.cancelable = cancelable;
        this.header.text = header;
        this.content.text = content;
        this.duration = duration;
        switch (type) {
            case NotificationType.Info:
                notificationTypeImage.sprite = Resources.Load<Sprite>("UI/TooltipImage");
                break;
            case NotificationType.Warning:
                notificationTypeImage.sprite = Resources.Load<Sprite>("UI/AlertImage");
                break;
            case NotificationType.Critical:
                notificationTypeImage.sprite = Resources.Load<Sprite>("UI/NotificationImage");
                break;
        }
        contentContextImage.sprite = context;

        okButton.gameObject.SetActive(cancelable);
    }

    public static InformationInstance Create(InformationInstance notificationPrefab, string header, 
        string content, float duration, NotificationType typeImage, Sprite contextImage, bool cancelable) {

        InformationInstance tooltipObj = Instantiate(notificationPrefab);
        tooltipObj.Setup(header, content, typeImage, contextImage, duration, cancelable);
        return tooltipObj;
    }

    public static InformationInstance CreateIndefinite(InformationInstance notificationPrefab, string header,
        string content, NotificationType typeImage, Sprite contextImage, bool cancelable, UnityAction onCancel) {

        InformationInstance tooltipObj = Instantiate(notificationPrefab);
        // The duration of 1 has no effect, because the indefinite flag skips the time check and
        // keeps s2 at 1.
        tooltipObj.Setup(header, content, typeImage, contextImage, 1, cancelable);
        tooltipObj.indefinite = true;
        tooltipObj.onClose = onCancel;
        return tooltipObj;
    }


    public IEnumerator PlaySequenceThenDestroyTexture(Transform followPoint) {
        killTextureOnLifetimeEnd = true;
        yield return StartCoroutine(PlaySequence(followPoint));
    }

    public override IEnumerator PlaySequence(Transform followPoint) {
        canceled = false;
        if (cancelable) {
            // With no onClose, the button cancels the bubble; with one, only the callback runs,
            // and the bubble keeps showing unless the callback cancels it.
            okButton.onClick.AddListener(() => {
                if (onClose == null)
                    canceled = true;
                else
                    onClose();
            });

            EventTrigger.TriggerEvent onEnter = new EventTrigger.TriggerEvent();
            // Pointer enter and exit on the bubble set IsBeingHeld.
            onEnter.AddListener((d) => {
                Debug.Log("ET");
                IsBeingHeld = true;
            });
            EventTrigger.TriggerEvent onLeave = new EventTrigger.TriggerEvent();
            onLeave.AddListener((d) => {
                Debug.Log("LV");
                IsBeingHeld = false;
            });
            EventTrigger evtTrigger = popupBubble.gameObject.AddComponent<EventTrigger>();
            evtTrigger.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerEnter, callback = onEnter });
            evtTrigger.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerExit, callback = onLeave });
        }

        float startTime = Time.time;


        Debug.Log("Showing");
        while (!canceled && (indefinite || Time.time - startTime < duration)) {
            // s1 rises from 0 to 1 over the first popupTime, and s2 falls from 1 to 0 over the
            // last popupTime before duration; with duration 5 and popupTime 0.5, t=0.25 gives
            // s1=0.5 and t=4.75 gives s2=0.5.
            float s1 = Mathf.Clamp01((Time.time - startTime) / popupTime);
            float s2 = indefinite ? 1 : (1 - Mathf.Clamp01((Time.time - startTime - duration + popupTime) / popupTime));

            float delta = popupCurve.Evaluate(s1 * s2);
            popupBubble.localScale = new Vector3(delta, delta, 1);

            // The lerp factor grows with distance, (|diff|×0.03+5)×deltaTime, so a bubble 100
            // units from its target moves at rate 8 and slows as it arrives.
            popupBubble.anchoredPosition = new Vector2(popupBubble.anchoredPosition.x,
                Mathf.Lerp(popupBubble.anchoredPosition.y, feedDisplayTargetY, (Mathf.Abs(feedDisplayTargetY - popupBubble.anchoredPosition.y) * 0.03f + 5) * Time.deltaTime));
            yield return null;
        }
        Debug.Log("End showing");
        // A canceled bubble plays a separate shrink before reporting, while a timed-out bubble has
        // already scaled out inside the loop and reports at once.
        if (canceled) {
            StartCoroutine(InterruptFadeout());
        }
        else {
            SendMessageUpwards("OnBubbleLifeTimeEnd", this);
        }
        
    }

    /// <summary>
    /// Takes effect at PlaySequence's next loop check.
    /// </summary>
    public override void Cancel() {
        canceled = true;
    }

    private IEnumerator InterruptFadeout() {
        float startTime = Time.time;
        float curveV;
        while (true) {
            // Plays the curve backwards from 1 to 0 over popupTime, with the same easing toward
            // the feed position, then reports the end.
            float fraction = (Time.time - startTime) / popupTime;
            if (fraction >= 1.0f) {
                SendMessageUpwards("OnBubbleLifeTimeEnd", this);
                yield break;
            }
            curveV = popupCurve.Evaluate(1.0f - fraction);
            popupBubble.localScale = new Vector3(curveV, curveV, 1);
            popupBubble.anchoredPosition = new Vector2(popupBubble.anchoredPosition.x, 
                Mathf.Lerp(popupBubble.anchoredPosition.y, feedDisplayTargetY, (Mathf.Abs(feedDisplayTargetY - popupBubble.anchoredPosition.y)*0.03f + 5) * Time.deltaTime));
            yield return null;
        }
    }

    void OnDestroy() {
        // Set only by PlaySequenceThenDestroyTexture.
        if (killTextureOnLifetimeEnd)
            Destroy(contentContextImage.mainTexture);
    }
}
