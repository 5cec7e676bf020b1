using UnityEngine;

/// <summary>
/// The act's exit (the object tagged "Exit"). Whoever walks the entry path holds locked, so only
/// one agent uses the path at a time.
/// </summary>
public class Exit : MonoBehaviour
{
    public bool locked;
}
