using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits above the notification feed. Bid bubbles queue here in the order they start, and only the
/// first one in the list is heard.
/// </summary>
public class UISoundScript : MonoBehaviour
{
    public readonly LinkedList<BidInstance> bidBubbles = new LinkedList<BidInstance>();
}
