/*
 * Runs its states one after another inside a single stack slot, forwarding callbacks only to the
 * front state. Update and FixedUpdate always report true; a false from the front state sets a flag
 * that LateUpdate acts on by leaving and dequeuing that state and entering the next.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgentStateSequence : AgentActionSystem.State
{
    protected Queue<AgentActionSystem.State> stateList;
    private bool shouldIterate;

    public AgentStateSequence(params AgentActionSystem.State[] states)
    {
        stateList = new Queue<AgentActionSystem.State>(states);
        shouldIterate = false;
    }

    public override bool Update(Context context)
    {
        if(stateList.Count > 0)
        {
            shouldIterate |= !stateList.Peek().Update(context);
        }

        return true;
    }

    public override bool FixedUpdate(Context context)
    {
        if(stateList.Count > 0)
        {
            shouldIterate |= !stateList.Peek().FixedUpdate(context);
        }

        return true;
    }

    public override bool LateUpdate(Context context)
    {
        if(stateList.Count > 0)
        {
            shouldIterate |= !stateList.Peek().LateUpdate(context);

            if(shouldIterate)
            {
                stateList.Dequeue().OnLeave(context);

                if(stateList.Count > 0)
                {
                    stateList.Peek().OnEnter(context);
                }

                shouldIterate = false;
            }
        }

        // Finished states are dequeued for good, so an emptied sequence ends and cannot replay,
        // and an empty one ends at its first LateUpdate.
        return stateList.Count > 0;
    }

    public override void OnEnter(Context context)
    {
        if(stateList.Count > 0)
        {
            stateList.Peek().OnEnter(context);
        }
    }

    public override void OnLeave(Context context)
    {
        if(stateList.Count > 0)
        {
            stateList.Peek().OnLeave(context);
        }
    }
}
