/*
 * Wraps one of two states and forwards every callback to it; the choice is made on each OnEnter by
 * calling the predicate with false, a true result picking stateA.
 */
using UnityEngine;

public class AgentBranchingState : AgentActionSystem.State
{
    AgentActionSystem.State stateA;
    AgentActionSystem.State stateB;
    System.Predicate<bool> evaluation;

    AgentActionSystem.State choice;

    public AgentBranchingState(AgentActionSystem.State stateA, AgentActionSystem.State stateB, System.Predicate<bool> evaluation)
    {
        this.stateA = stateA;
        this.stateB = stateB;
        this.evaluation = evaluation;
    }

    /// <summary>
    /// choice is null until OnEnter runs, so the update calls need the state to have been entered
    /// first.
    /// </summary>
    public override bool Update(Context context)
    {
        return choice.Update(context);
    }

    public override bool FixedUpdate(Context context)
    {
        return choice.FixedUpdate(context);
    }

    public override bool LateUpdate(Context context)
    {
        return choice.LateUpdate(context);
    }

    public override void OnEnter(Context context)
    {
        choice = evaluation(false) ? stateA : stateB;
        choice.OnEnter(context);
    }

    public override void OnLeave(Context context)
    {
        choice.OnLeave(context);
    }
}
