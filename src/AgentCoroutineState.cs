using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Done once the routine finishes. The routine runs on the agent's MonoBehaviour, so it lives only
/// as long as that component.
/// </summary>
public class AgentCoroutineState : AgentActionSystem.State
{
    Coroutine routine;
    Coroutine actionRoutine;
    bool finished;
    Func<Context, IEnumerator> action;

    protected AgentCoroutineState()
    {
        action = Coroutine;
    }

    public AgentCoroutineState(Func<Context, IEnumerator> routine)
    {
        action = routine ?? Coroutine;
    }

    public override bool LateUpdate(Context context)
    {
        return !finished;
    }

    /// <summary>
    /// Nesting the routine lets finished be set only after it really completes, including nested
    /// yields.
    /// </summary>
    private IEnumerator CoroutineHost(Context context)
    {
        yield return actionRoutine = context.stateMachine.StartCoroutine(action(context));
        finished = true;
    }

    protected virtual IEnumerator Coroutine(Context context)
    {
        yield return null;
    }

    public override void OnEnter(Context context)
    {
        finished = false;
        routine = context.stateMachine.StartCoroutine(CoroutineHost(context));
    }

    /// <summary>
    /// Setting finished before stopping keeps a later LateUpdate from reporting the state as still
    /// running. The routine is stopped too, so it no longer acts on the agent.
    /// </summary>
    public override void OnLeave(Context context)
    {
        finished = true;
        context.stateMachine.StopCoroutine(routine);
        context.stateMachine.StopCoroutine(actionRoutine);
    }
}
