/*
 * Bed interaction that fast-forwards time. Interacting queues a state that, on entry, runs the
 * game clock at 25 times speed and schedules a day-cycle event six hours of game time later. The
 * state stays active while waiting is true. The event restores normal time scale and clears the
 * flag, letting the state finish.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Interactable/Bed")]
[RequireComponent(typeof(BoxCollider))]
public class InteractableBed : AgentInteractable
{
    private class AgentInteractionState : AgentActionSystem.State
    {
        private AgentInteractionContext iContext;

        private bool waiting;

        public AgentInteractionState(AgentInteractionContext iContext)
        {
            this.iContext = iContext;
            waiting = true;
        }

        public override bool LateUpdate(Context context)
        {
            Debug.Log("WAITY");
            // Returning true keeps the state active until OnFinish clears the flag.
            return waiting;
        }

        private void OnFinish(DayCycleEvent.Context context)
        {
            Debug.Log("TRIGGERED");
            Time.timeScale = 1f;
            waiting = false;
        }

        public override void OnEnter(Context context)
        {
            Time.timeScale = 25f;
            DayCycle.instance.AddDelayedEvent(OnFinish, new TimeSpan(6, 0, 0));
        }

        public override void OnLeave(Context context)
        {
        }
    }

    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        context.actionQueue.QueueAction(new AgentInteractionState(context));
    }
}
