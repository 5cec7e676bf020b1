using UnityEngine;

public class AgentMoveToState : AgentActionSystem.State
{
    public Vector3 target { get; protected set; }

    public AgentMoveToState(Vector3 target)
    {
        this.target = target;
    }

    /// <summary>
    /// Keeps running while a path is pending, or while a path exists and the agent is farther than
    /// stopping distance plus radius or still moves. Losing the path ends the state even short of
    /// the target.
    /// </summary>
    public override bool LateUpdate(Context context)
    {
        return context.navAgent.pathPending || ((context.navAgent.remainingDistance > context.navAgent.stoppingDistance + context.navAgent.radius || context.navAgent.velocity.sqrMagnitude > 0) && context.navAgent.hasPath);
    }

    public override void OnEnter(Context context)
    {
        context.navAgent.SetDestination(target);
    }

    public override void OnLeave(Context context)
    {
        context.navAgent.ResetPath();
    }
}
