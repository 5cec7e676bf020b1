/*
 * Pairs an AIInterestNeeds value with a source Transform; holds no logic.
 */
using UnityEngine;

public class AIInterestAdvertiser {
    public AIInterestNeeds needs;
    public Transform source;
}
