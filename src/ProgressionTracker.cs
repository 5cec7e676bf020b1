using UnityEngine;

/// <summary>
/// Base of an act's win and lose rules. Every fame change reaches OnFameUpdate.
/// </summary>
public abstract class ProgressionTracker : MonoBehaviour
{
    protected Player player;

    protected virtual void Start()
    {
        player = MonoSingleton<Player>.Instance;
        player.OnFameUpdate.AddListener(OnFameUpdate);
    }

    /// <summary>
    /// The player outlives the act, so the listener leaves with the tracker.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (player != null)
            player.OnFameUpdate.RemoveListener(OnFameUpdate);
    }

    protected abstract void Win();

    protected abstract void Lose();

    protected abstract void OnFameUpdate();
}
