/*
 * Schedules a one-time introduction notice through the day cycle, due a TimeSpan of
 * hoursUntilAppearance hours after Start, that points the player to the easel and stays up for 13
 * seconds.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class ShowIntroductionNotification : MonoBehaviour
{
    [SerializeField]
    private Sprite introductionSprite;

    [SerializeField]
    private int hoursUntilAppearance = 1;

    // Use this for initialization
    void Start ()
    {
        DayCycle.instance.AddDelayedEvent(ShowIntroductoryNotification, new TimeSpan(hoursUntilAppearance, 0, 0));
    }

    private void ShowIntroductoryNotification(DayCycleEvent.Context context)
    {
        
        var popUp = UISystem.instance.speechManager.CreateTimedNotification("Introduction",
            "Click the easel to start painting.", 13f, InformationInstance.NotificationType.Info, introductionSprite);
        // The popup runs its own display sequence as a coroutine on itself.
        popUp.StartCoroutine(popUp.PlaySequence());
    }
}
