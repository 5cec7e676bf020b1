/*
 * Builds a state from optional delegates, each command pairing a function with a value passed back
 * as its second argument. CommandB functions return the keep-running flag for the update
 * callbacks, while Command functions handle enter and leave.
 */
using System;
using UnityEngine;

public class Command
{
    public Action<AgentActionSystem.State.Context, object> func;
    public object value;
}

public class CommandB
{
    public Func<AgentActionSystem.State.Context, object, bool> func;
    public object value;
}

public class AgentCustomState : AgentActionSystem.State
{
    public CommandB onUpdate;
    public CommandB onFixedUpdate;
    public CommandB onLateUpdate;
    public Command onEnter;
    public Command onLeave;

    /// <summary>
    /// Without an onUpdate command this reports true, so only the commands that are set can end the
    /// state.
    /// </summary>
    public override bool Update(Context context)
    {
        if(onUpdate != null)
        {
            return onUpdate.func(context, onUpdate.value);
        }

        return true;
    }

    public override bool FixedUpdate(Context context)
    {
        if(onFixedUpdate != null)
        {
            return onFixedUpdate.func(context, onFixedUpdate.value);
        }

        return true;
    }

    public override bool LateUpdate(Context context)
    {
        if(onLateUpdate != null)
        {
            return onLateUpdate.func(context, onLateUpdate.value);
        }

        return true;
    }

    /// <summary>
    /// Enter and leave do nothing when their command is unset.
    /// </summary>
    public override void OnEnter(Context context)
    {
        if(onEnter != null)
        {
            onEnter.func(context, onEnter.value);
        }
    }

    public override void OnLeave(Context context)
    {
        if(onLeave != null)
        {
            onLeave.func(context, onLeave.value);
        }
    }
}
