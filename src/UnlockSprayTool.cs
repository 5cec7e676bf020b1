/*
 * Unlocks the spray tool on the easel's painter the first time a fame update finds any listed
 * faction at or above fameToUnlockAt. It then shows a 10 s notice and stops listening for fame
 * updates once the notice ends.
 */
using System.Linq;
using UnityEngine;

public class UnlockSprayTool : MonoBehaviour
{
    [SerializeField]
    private AICustomerPersona.Faction[] forFactions;

    [ShowInInspector]
    private bool unlocked;

    [SerializeField]
    private Sprite notificationImage;

    [SerializeField]
    private float fameToUnlockAt = 0.2f;

    [SerializeField]
    [Translateable(Description = "Notification title for unlocking a new tool")]
    private string notificationHeader = "Tool Unlocked";

    [SerializeField]
    [Translateable(Description = "Notification title for unlocking a new tool")]
    private string notificationText = "You have unlocked a new tool";

    // Use this for initialization
	void Start ()
    {
        MonoSingleton<Player>.Instance.OnFameUpdate.AddListener(CheckCondition);
        // If fame already meets the threshold when the level starts, this only marks the tool
        // unlocked. CheckCondition then skips it, so this component neither enables the tool nor
        // shows the notice.
        unlocked = ConditionTrue();
	}

    private void CheckCondition()
    {
        if (!unlocked && ConditionTrue())
        {
            unlocked = true;
            Debug.Log("Unlock!");
            UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false)
                .painter.EnableSprayTool(true);
            StartCoroutine(Sequence());
        }
    }

    private bool ConditionTrue()
    {
        // An empty faction list never meets the condition.
        return forFactions.Any(f => MonoSingleton<Player>.Instance.GetFame(f) >= fameToUnlockAt);
    }

    private System.Collections.IEnumerator Sequence()
    {
        var bubble = UISystem.instance.speechManager.CreateTimedNotification(notificationHeader, notificationText, 10f, InformationInstance.NotificationType.Info, notificationImage);
        yield return bubble.StartCoroutine(bubble.PlaySequence());
        // The fame listener is removed only after the notice finishes.
        MonoSingleton<Player>.Instance.OnFameUpdate.RemoveListener(CheckCondition);
    }
}
