/*
 * Shows and stacks the player's notifications. Each Create method clones an inactive template,
 * activates the clone, parents it under this transform and adds it to the front of a linked list.
 * Update recomputes every item's feedDisplayTargetY each frame from that list, and items move
 * themselves toward that target. Speech bubbles report the end of their life with
 * OnBubbleLifeTimeEnd, which removes and destroys them. CancelAll passes Cancel on to every item.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

// This class handles showing various types of notifications to the player
public class SpeechBubbleManager : MonoBehaviour
{ // Lots of different prefabs for all the types of notfications we can show
    [SerializeField]
    SpeechBubbleInstance speechBubblePrefab;
    [SerializeField]
    InformationInstance notificationPrefab;
    [SerializeField]
    BidInstance bidPrefab;
    [SerializeField]
    BillsInstance billsPrefab;

    /// <summary>
    /// The newest item comes first: AddFirst puts each new notification at the head, so it takes
    /// the top slot and pushes older ones down.
    /// </summary>
    LinkedList<NotificationInstance> instances = new LinkedList<NotificationInstance>();

    public bool inWorld = true;

    public float currentHeight;

    [SerializeField]
    float feedBubbleSpacing = 10.0f;

    [Translateable]
    public string transactionTitle = "Transaction";
    [Translateable]
    public string transactionText = "{0} has sold for:\n{1}€";

    // Use this for initialization
    void Start()
    {
        // The templates are hidden here. A clone keeps the inactive state, so every Create method
        // activates its copy.
        speechBubblePrefab.gameObject.SetActive(false);
        notificationPrefab.gameObject.SetActive(false);
        bidPrefab.gameObject.SetActive(false);
        billsPrefab.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Stacks items downward from 0 in list order. Heights of 40, 60 and 30 with spacing 10
        // give targets of 0, -50 and -120. A held item keeps its own target and later items
        // restack below it: if the 60-high item is held at -80, the next one goes to -150.
        float totalY = 0;
        foreach (NotificationInstance a in instances)
        {
            if (a.IsBeingHeld)
            {
                totalY = -a.feedDisplayTargetY + a.height + feedBubbleSpacing;
            }
            else
            {
                a.feedDisplayTargetY = -totalY;
                totalY += a.height + feedBubbleSpacing;
            }
        }
    }
    // Creates a timed speech bubble
    public SpeechBubbleInstance CreateTimedBubble(string author, string text, float duration, Sprite authorImage)
    {
        var newBubble = Instantiate<SpeechBubbleInstance>(speechBubblePrefab);
        newBubble.gameObject.SetActive(true);
        var rect = newBubble.GetComponent<RectTransform>();
        // With worldPositionStays set to false, the bubble keeps its template's local layout under
        // this transform instead of keeping its world position.
        rect.SetParent(transform, false);
        newBubble.SetText(author, text, authorImage);
        // The duration is set after creation here, while the other kinds receive theirs through
        // their own Create methods.
        newBubble.duration = duration;
        instances.AddFirst(newBubble);
        return newBubble;
    }
    public NotificationInstance CreateTimedNotification(string header, string content, float duration, InformationInstance.NotificationType typeImage, Sprite contextImage)
    {
        var newBubble = InformationInstance.Create(notificationPrefab, header, content, duration, typeImage, contextImage, false);
        newBubble.gameObject.SetActive(true);
        newBubble.GetComponent<RectTransform>().SetParent(transform, false);
        instances.AddFirst(newBubble);
        return newBubble;
    }
    //Show an infinitely lasting notification
    public NotificationInstance CreateIndefiniteNotification(string header, string content,
     InformationInstance.NotificationType typeImage, Sprite contextImage, UnityAction onCancel)
    {
        // Indefinite notifications are always created as cancelable, and onCancel is passed on to
        // InformationInstance.CreateIndefinite.
        var newBubble = InformationInstance.CreateIndefinite(notificationPrefab, header, content, typeImage, contextImage, cancelable: true, onCancel: onCancel);
        newBubble.gameObject.SetActive(true);
        newBubble.GetComponent<RectTransform>().SetParent(transform, false);
        instances.AddFirst(newBubble);
        return newBubble;
    }
    public NotificationInstance CreateCancelableTimedNotification(string header, string content, float duration, InformationInstance.NotificationType typeImage, Sprite contextImage)
    {
        var newBubble = InformationInstance.Create(notificationPrefab, header, content, duration, typeImage, contextImage, true);
        newBubble.gameObject.SetActive(true);
        newBubble.GetComponent<RectTransform>().SetParent(transform, false);
        instances.AddFirst(newBubble);
        return newBubble;
    }
    // Shows a timed auction round notification
    public BidInstance CreateTimedBid(string header, string content, Sprite portrait, Texture painting,
     float duration, int bid, BidInstance.OnFinish onFinish)
    {
        var newBubble = BidInstance.Create(bidPrefab, header, content, portrait, painting, duration, bid, onFinish);
        newBubble.gameObject.SetActive(true);
        newBubble.GetComponent<RectTransform>().SetParent(transform, false);
        instances.AddFirst(newBubble);
        return newBubble;
    }
    public BillsInstance CreateTimedBills(string header, string balance, string moneyLeft, float duration, BillsInstance.NotificationType typeImage, Sprite contextImage)
    {
        var newBubble = BillsInstance.Create(billsPrefab, header, balance, moneyLeft, duration, typeImage, contextImage, false);
        newBubble.gameObject.SetActive(true);
        newBubble.GetComponent<RectTransform>().SetParent(transform, false);
        instances.AddFirst(newBubble);
        return newBubble;
    }
    // Cancel Everything
    public void CancelAll()
    {
        // For speech bubbles, Cancel only shortens their remaining time, so the list is not
        // changed during this loop. Removal comes later through OnBubbleLifeTimeEnd.
        foreach (NotificationInstance a in instances)
        {
            a.Cancel();
        }
    }
    // Handles cleanup for expired notifications
    void OnBubbleLifeTimeEnd(NotificationInstance bubble)
    {
        // Reached through SendMessageUpwards from a child bubble. LinkedList.Remove returns false
        // rather than throwing when the item is not in the list.
        instances.Remove(bubble);
        Destroy(bubble.gameObject);
    }
}
