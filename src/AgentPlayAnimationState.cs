/*
 * Fires an Animator trigger on enter and keeps running while the trigger is still set, layer 0 is
 * transitioning, or layer 0 is in the named state; the first frame none of these holds ends it.
 */
using UnityEngine;

public class AgentPlayAnimationState : AgentActionSystem.State
{
    string trigger;
    string animationName;

    Animator animator;

    public AgentPlayAnimationState(string triggerName, string animationName, Animator animator)
    {
        trigger = triggerName;
        this.animator = animator;
        this.animationName = animationName;
    }

    public override bool Update(Context context)
    {
        return animator.GetBool(trigger) || animator.IsInTransition(0) || animator.GetCurrentAnimatorStateInfo(0).IsName(animationName);
    }

    public override void OnEnter(Context context)
    {
        animator.SetTrigger(trigger);
    }
}
