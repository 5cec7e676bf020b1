/*
 * Shows a timed bills notification bubble with a header, balance, money-left text and an icon
 * chosen by severity. Create instantiates the prefab and fills it through Setup. PlaySequence
 * scales the bubble in and out over duration while moving it toward feedDisplayTargetY, then sends
 * OnBubbleLifeTimeEnd up the hierarchy. A Cancel during the sequence ends it early with a separate
 * fade-out.
 */
using Analytics = UnityEngine.Analytics.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BillsInstance : NotificationInstance
{
    [SerializeField]
    Image notificationTypeImage;

    [SerializeField]
    Image contentContextImage;

    [SerializeField]
    Text header;

    [SerializeField]
    Text balanceText;

    [SerializeField]
    Text moneyLeftText;

    /// <summary>
    /// Setup takes this from the prefab bubble's height before any text is assigned.
    /// </summary>
    float minHeight;

    bool canceled = false;

    public enum NotificationType
    {
        Info,
        Warning,
        Critical
    }

    private void Setup(string header, string balance, string moneyLeft, NotificationType type, Sprite context, float duration, bool cancelable)
    {
        minHeight = popupBubble.sizeDelta.y;
        this.header.text = header;
        this.balanceText.text = balance;
        this.moneyLeftText.text = moneyLeft;
        this.duration = duration;

        // Each severity loads its icon from Resources; any other value keeps the sprite already on
        // the prefab.
        switch (type)
        {
            case NotificationType.Info:
                this.notificationTypeImage.sprite = Resources.Load<Sprite>("UI/TooltipImage");
                break;
            case NotificationType.Warning:
                this.notificationTypeImage.sprite = Resources.Load<Sprite>("UI/AlertImage");
                break;
            case NotificationType.Critical:
                this.notificationTypeImage.sprite = Resources.Load<Sprite>("UI/NotificationImage");
                break;
            default:
                break;
        }

        this.contentContextImage.sprite = context;
    }

    public static BillsInstance Create(BillsInstance notificationPrefab, string header, string balance, string moneyLeft, float duration, NotificationType typeImage, Sprite contextImage, bool cancelable)
    {
        var instance = Instantiate(notificationPrefab);
        // Create takes duration before the type, while Setup takes it after the context sprite;
        // arguments are reordered here to match.
        instance.Setup(header, balance, moneyLeft, typeImage, contextImage, duration, cancelable);
        return instance;
    }

    public override IEnumerator PlaySequence(Transform followPoint)
    {
        // Resetting here discards any Cancel that arrived before the sequence started.
        this.canceled = false; // clear interruption/cancelations for this notification

        var startTime = Time.time;
        while (!canceled && Time.time - startTime < duration)
        {
            // The scale envelope ramps up over the first popupTime and down over the last. With
            // duration 6 and popupTime 0.5, t=0.25 gives 0.5, and t=5.75 gives 1*(1-0.5) = 0.5.
            var delta = popupCurve.Evaluate(Mathf.Clamp01((Time.time - startTime) / (popupTime)) * (1 - Mathf.Clamp01((Time.time - startTime - duration + popupTime) / (popupTime))));
            this.popupBubble.localScale = new Vector3(delta, delta, 1);

            // The lerp factor grows with distance, for example a 200-unit gap at 60 fps gives
            // (6+5)/60 ≈ 0.18 per frame.
            this.popupBubble.anchoredPosition = new Vector2(this.popupBubble.anchoredPosition.x, Mathf.Lerp(
                this.popupBubble.anchoredPosition.y,
                feedDisplayTargetY,
                (Mathf.Abs(feedDisplayTargetY - this.popupBubble.anchoredPosition.y) * .03f + 5)//animSpeed
                * Time.deltaTime
                ));
            yield return null;
        }


        // A cancelled bubble gets its own fade-out first, because the envelope has not shrunk it
        // yet. A timed-out one has already shrunk and reports its end at once.
        if (canceled)
        {
            StartCoroutine(InterruptFadeout());
        }
        else
        {
            SendMessageUpwards("OnBubbleLifeTimeEnd", this);
        }
    }


    public override void Cancel()
    {
        canceled = true;
    }

    IEnumerator InterruptFadeout()
    {
        var startTime = Time.time;
        while(Time.time - startTime < popupTime)
        {
            // The curve input falls linearly from 1 to 0 over popupTime, mirroring the ramp up in
            // PlaySequence.
            var delta = popupCurve.Evaluate(1-(Time.time - startTime) / popupTime);
            this.popupBubble.localScale = new Vector3(delta, delta, 1);

            this.popupBubble.anchoredPosition = new Vector2(this.popupBubble.anchoredPosition.x, Mathf.Lerp(
                this.popupBubble.anchoredPosition.y,
                feedDisplayTargetY,
                (Mathf.Abs(feedDisplayTargetY - this.popupBubble.anchoredPosition.y) * .03f + 5)//animSpeed
                * Time.deltaTime
                ));
            yield return null;
        }
        // popup finished
        SendMessageUpwards("OnBubbleLifeTimeEnd", this);
    }
}
