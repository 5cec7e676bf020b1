/*
 * Shows a bid notification bubble that the player can accept or deny before its time runs out.
 * Create instantiates the prefab and fills it through Setup. PlaySequence then registers the
 * bubble in the parent UISoundScript's bidBubbles list, wires the buttons and pointer hover, and
 * animates the bubble until a button press, Cancel, or the end of duration. When the loop ends,
 * onFinish is called first. An interrupted bubble then fades out, while a timed-out one is logged
 * as missed; both end with OnBubbleLifeTimeEnd. Only the bubble at the head of bidBubbles is made
 * audible, and OnDestroy removes the bubble from that list.
 */
using System.Collections;
using Analytics = UnityEngine.Analytics.Analytics;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class BidInstance : NotificationInstance
{
    [SerializeField]
    Image portraitImage;

    [SerializeField]
    RawImage paintingImage;

    [SerializeField]
    Text header;

    [SerializeField]
    Text content;

    [SerializeField]
    Text bid;

    [SerializeField]
    Button acceptButton;

    [SerializeField]
    Button denyButton;

    [SerializeField]
    ProgressBar progressBar;

    OnFinish onFinish;

    public AudioSource bidSource;

    UISoundScript soundSystem;

    bool interrupted;

    [SerializeField]
    [Tooltip("Height of the box excluding the content textbox")]
    float baseHeight = 200f;

    /// <summary>
    /// Setup sets this to false and only the accept button sets it to true, so a denied, cancelled
    /// or timed-out bid reads false.
    /// </summary>
    public bool accepted {
        get;
        private set;
    }

    private void Start()
    {
        // The bid sound starts muted; Update raises it to full volume once this bubble becomes the
        // oldest entry in bidBubbles.
        bidSource.volume = 0;
    }

    private void Update()
    {
        // The bubble grows with its text, for example 200 + a 120-unit content height gives a
        // height of 320.
        popupBubble.sizeDelta = new Vector2(popupBubble.sizeDelta.x, baseHeight + content.rectTransform.rect.height);

        if (soundSystem.bidBubbles.First.Value == this)
        {
            bidSource.volume = 1.0f;
        }
    }

    void Setup(string header, string content, Sprite portrait, Texture painting, float duration, int bid, OnFinish onFinish)
    {
        this.header.text = header;
        this.content.text = content;
        // The prefab text is used as a format string, so "{0}" with a bid of 500 becomes "500".
        // This consumes the placeholder, so later calls find nothing to replace.
        this.bid.text = string.Format(this.bid.text, bid);
        this.portraitImage.sprite = portrait;
        this.paintingImage.texture = painting;
        this.duration = duration;
        accepted = false;
        this.onFinish = onFinish;
    }

    public static BidInstance Create(BidInstance prefab, string header, string content, Sprite portrait, Texture painting, float duration, int bid, OnFinish onFinish)
    {
        var instance = Instantiate(prefab);
        instance.Setup(header, content, portrait, painting, duration, bid, onFinish);
        return instance;
    }

    public override IEnumerator PlaySequence(Transform followPoint)
    {
        var startTime = Time.time;
        // The parent lookup needs the instance to be placed under a UISoundScript before the
        // coroutine starts. AddLast queues this bubble behind the earlier ones.
        soundSystem = GetComponentInParent<UISoundScript>();
        soundSystem.bidBubbles.AddLast(this);

        interrupted = false;

        // Both buttons set interrupted, so the loop below exits on its next check; only the accept
        // button also sets accepted.
        acceptButton.onClick.AddListener(delegate ()
        {
            accepted = true;
            interrupted = true;
            Analytics.CustomEvent("bidInteractions", new Dictionary<string, object>
            {
                { "bid", "accepted" }
            });
        });

        denyButton.onClick.AddListener(delegate ()
        {
            accepted = false;
            interrupted = true;
            Analytics.CustomEvent("bidInteractions", new Dictionary<string, object>
            {
                { "bid", "denied" }
            });
        });

        EventTrigger.TriggerEvent onEnter = new EventTrigger.TriggerEvent();

        onEnter.AddListener(delegate (BaseEventData d)
        {
            Debug.Log("ET");
            this.IsBeingHeld = true;
        });

        EventTrigger.TriggerEvent onLeave = new EventTrigger.TriggerEvent();

        onLeave.AddListener(delegate (BaseEventData d)
        {
            Debug.Log("LV");
            this.IsBeingHeld = false;
        });

        // Hovering over the bubble sets the inherited IsBeingHeld flag, and leaving it clears the
        // flag. A new EventTrigger is added every time PlaySequence runs.
        var evtTrigger = this.popupBubble.gameObject.AddComponent<EventTrigger>();

        evtTrigger.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerEnter, callback = onEnter });
        evtTrigger.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerExit, callback = onLeave });
        while (!interrupted && Time.time - startTime < duration)
        {
            // The curve input is a ramp up over the first popupTime multiplied by a ramp down over
            // the last popupTime. With duration 10 and popupTime 1, t=0.5 gives 0.5*1 = 0.5, t=5
            // gives 1, and t=9.5 gives 1*(1-0.5) = 0.5.
            var delta = popupCurve.Evaluate(Mathf.Clamp01((Time.time - startTime) / (popupTime)) * (1 - Mathf.Clamp01((Time.time - startTime - duration + popupTime) / (popupTime))));
            // With duration 10 and popupTime 1 the bar drains over 8 seconds, reaching 0 at t=8,
            // and keeps decreasing until the loop ends at t=10.
            progressBar.delta = 1f - ((Time.time - startTime) / (duration - popupTime * 2));
            this.popupBubble.localScale = new Vector3(delta, delta, 1);

            // The bubble eases toward feedDisplayTargetY faster when it is far away. For example,
            // a 100-unit gap at 60 fps gives a lerp factor of (3+5)/60 ≈ 0.13 per frame.
            this.popupBubble.anchoredPosition = new Vector2(this.popupBubble.anchoredPosition.x, Mathf.Lerp(
                this.popupBubble.anchoredPosition.y,
                feedDisplayTargetY,
                (Mathf.Abs(feedDisplayTargetY - this.popupBubble.anchoredPosition.y) * .03f + 5)//animSpeed
                * Time.deltaTime
                ));
            yield return null;
        }

        // onFinish runs on every exit path before the fade or missed branch, and its bool result
        // is not used here.
        onFinish(this);

        // A button press or Cancel fades the bubble out before it reports its end. A timeout
        // reports at once, because the envelope has already scaled the bubble down to the curve's
        // start value.
        if (interrupted)
        {
            StartCoroutine(InterruptFadeout());
        }
        else
        {
            Analytics.CustomEvent("bidInteractions", new Dictionary<string, object>
            {
                { "bid", "missed" }
            });
            SendMessageUpwards("OnBubbleLifeTimeEnd", this);
        }
    }

    IEnumerator InterruptFadeout()
    {
        var startTime = Time.time;
        while (Time.time - startTime < popupTime)
        {
            // The curve input runs from 1 down to 0 over popupTime while the bubble keeps easing
            // toward its target.
            var delta = popupCurve.Evaluate(1 - (Time.time - startTime) / popupTime);
            this.popupBubble.localScale = new Vector3(delta, delta, 1);

            this.popupBubble.anchoredPosition = new Vector2(this.popupBubble.anchoredPosition.x, Mathf.Lerp(
                this.popupBubble.anchoredPosition.y,
                feedDisplayTargetY,
                (Mathf.Abs(feedDisplayTargetY - this.popupBubble.anchoredPosition.y) * .03f + 5)//animSpeed
                * Time.deltaTime
                ));
            yield return null;
        }
        SendMessageUpwards("OnBubbleLifeTimeEnd", this);
    }

    public override void Cancel()
    {
        interrupted = true;
    }

    void OnDestroy()
    {
        // Removing the bubble hands the head of bidBubbles, and with it the audible sound, to the
        // next bubble in line.
        if (soundSystem != null)
        {
            soundSystem.bidBubbles.Remove(this);
        }
    }

    delegate void Del();

    public delegate bool OnFinish(BidInstance bid);
}
