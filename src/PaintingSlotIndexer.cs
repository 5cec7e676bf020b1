using UnityEngine;

/// <summary>
/// The act's painting slots in save order: a saved painting goes back to the slot of its index.
/// </summary>
public class PaintingSlotIndexer : MonoBehaviour
{
    public InteractablePainting[] containers;
}
