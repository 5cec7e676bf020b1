/*
 * Unlocks the lazy brush on the easel's painter once any listed faction's fame reaches
 * fameToUnlockAt. Start checks the condition once and also subscribes to the player's fame
 * updates. Whichever path unlocks first sets unlocked, enables the tool and runs Sequence.
 * Sequence waits 3 s, shows a 10 s notice and removes the fame listener after the notice ends.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class UnlockLazyTool : MonoBehaviour
{
    [SerializeField]
    private AICustomerPersona.Faction[] forFactions;

    [SerializeField]
    private Sprite notificationImage;

    /// <summary>
    /// Guards CheckCondition so a later fame update does not enable the tool or show the notice a
    /// second time.
    /// </summary>
    [ShowInInspector]
    private bool unlocked;

    [SerializeField]
    private float fameToUnlockAt = 0.2f;

    [SerializeField]
    [Translateable(Description = "Notification title for unlocking a new tool")]
    private string notificationHeader = "Tool Unlocked";

    [SerializeField]
    [Translateable(Description = "Notification text for unlocking a new tool")]
    private string notificationText = "You have unlocked a new tool";

    // Use this for initialization
    void Start ()
    {
        MonoSingleton<Player>.Instance.OnFameUpdate.AddListener(CheckCondition);
        // If the lazy brush is off when the level starts and the fame is already there, it is
        // enabled straight away and the notice is shown.
        if (!UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false)
            .painter.IsLazyBrushEnabled && ConditionTrue())
        {
            unlocked = true;
            UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false)
                .painter.EnableLazyBrushTool(true);
            StartCoroutine(Sequence());
        }
    }

    private void CheckCondition()
    {
        if (!unlocked && ConditionTrue())
        {
            unlocked = true;
            Debug.Log("Unlock!");
            // Finds the painter among the panel's children, inactive ones included, rather than
            // through the panel's painter field.
            UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false)
                .GetComponentInChildren<CanvasPainter>(true)
                .EnableLazyBrushTool(true);
            StartCoroutine(Sequence());
        }
    }

    private bool ConditionTrue()
    {
        // True when at least one listed faction meets the threshold, so an empty array never
        // unlocks. With the default 0.2, a fame of 0.25 in one faction is enough.
        return forFactions.Any(f => MonoSingleton<Player>.Instance.GetFame(f) >= fameToUnlockAt);
    }

    private IEnumerator Sequence()
    {
        yield return new WaitForSeconds(3f);
        var bubble = UISystem.instance.speechManager.CreateTimedNotification(notificationHeader, notificationText, 10f, InformationInstance.NotificationType.Info, notificationImage);
        yield return bubble.StartCoroutine(bubble.PlaySequence());
        // The listener is removed only after the notice has finished playing.
        MonoSingleton<Player>.Instance.OnFameUpdate.RemoveListener(CheckCondition);
    }

    private void Update () {
	
	}
}
