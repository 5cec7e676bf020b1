/*
 * A speech bubble in the notification feed. SetText and SetPainting fill its fields. PlaySequence
 * animates it over duration seconds and then sends OnBubbleLifeTimeEnd upwards so the owner can
 * remove it. Cancel shortens that run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubbleInstance : NotificationInstance
{
    [SerializeField]
    RectTransform worldBubble;
    // Data display
    [SerializeField]
    Text[] authorFields;
    [SerializeField]
    Text[] contentBoxes;
    [SerializeField]
    RawImage paintingImage;
    [SerializeField]
    Image authorImage;

    [HideInInspector]
    public bool inWorld = false; // is this bubble in world space or not
    bool inWorldLast;
    float startTime = 0.0f;

    public bool shouldShowWorldBubble { get { return inWorld; } }

    // Use this for initialization
    void Start()
    {
        // Starting inWorldLast opposite to inWorld makes the first frame of PlaySequence apply the
        // world bubble's visibility.
        inWorldLast = !inWorld;
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void SetText(string author, string text, Sprite authorImage)
    {
        foreach (Text a in authorFields) { a.text = author; }
        foreach (Text a in contentBoxes) { a.text = text; }
        this.authorImage.sprite = authorImage;
    }
    public void SetPainting(Texture texture)
    {
        paintingImage.texture = texture;
    }
    public override IEnumerator PlaySequence(Transform followPoint)
    {
        RectTransform canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        var rect = transform.parent.GetComponent<RectTransform>();

        startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            // Rises over the first popupTime seconds and falls over the last ones. With duration
            // 1.5 and popupTime 0.5, an elapsed time of 0.25 gives 0.5, 1.0 gives 1, and 1.25
            // gives 0.5.
            var normalTime = Mathf.Clamp01((Time.time - startTime) / popupTime)
                           * (1.0f - Mathf.Clamp01((Time.time - startTime - duration + popupTime) / popupTime));
            var delta = popupCurve.Evaluate(normalTime);

            if (inWorldLast != inWorld)
            {
                worldBubble.gameObject.SetActive(inWorld);
                inWorldLast = inWorld;
            }

            worldBubble.localScale = new Vector3(delta, delta, 1.0f);

            popupBubble.localScale = new Vector3(delta, delta, 1.0f);
            // Eases toward the target at a rate that grows with distance. A 100-unit gap gives a
            // rate of 8, which closes about 0.13 of the gap per frame at 60 frames per second.
            popupBubble.anchoredPosition = new Vector2(popupBubble.anchoredPosition.x, Mathf.Lerp(popupBubble.anchoredPosition.y, feedDisplayTargetY, 
                (Mathf.Abs(feedDisplayTargetY - popupBubble.anchoredPosition.y) * 0.03f + 5.0f) * Time.deltaTime));

            if (shouldShowWorldBubble)
            {
            }

            yield return null;
        }
        SendMessageUpwards("OnBubbleLifeTimeEnd", this);
    }
    public override void Cancel()
    {
        // Leaves at most popupTime seconds to run. With duration 1.5 and popupTime 0.5, a cancel
        // at elapsed 0.8 moves elapsed to 1.0. Min leaves a bubble that is already nearer its end
        // unchanged.
        startTime = Mathf.Min(startTime, Time.time - duration + popupTime);
    }
}
public class SpeechBubble
{
    public Transform bubble;
}
