using UnityEngine;

/// <summary>
/// Keeps the tutorial hints and whether each has fired, so they are saved with the game and a
/// hint is shown only once. Lives across scene loads.
/// </summary>
public class ProgressionTutorials : MonoSingleton<ProgressionTutorials>
{
    [SerializeField]
    private SingleFireNotification[] hints = new SingleFireNotification[0];

    public SingleFireNotification[] HintData
    {
        get { return hints; }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Saves written before any hint fired hold none.
    /// </summary>
    public void SetHints(SingleFireNotification[] hintData)
    {
        hints = hintData ?? new SingleFireNotification[0];
    }

    /// <summary>
    /// A new game starts with no hint fired.
    /// </summary>
    public void Clear()
    {
        hints = new SingleFireNotification[0];
    }
}
