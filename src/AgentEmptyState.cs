/*
 * Returns false from LateUpdate, so it ends at its first LateUpdate.
 */
using UnityEngine;

public class AgentEmptyState : AgentActionSystem.State
{
    public override bool LateUpdate(Context context)
    {
        return false;
    }
}
