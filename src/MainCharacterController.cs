/*
 * Mouse-driven movement for the player character: Start pushes one AgentControlledMoveState onto
 * the AgentActionSystem, and that state does nothing until a DayCycle delayed event clears its
 * frozen flag. Each frame it raycasts from the cursor, keeps one hovered AgentInteractable
 * highlighted through OnSelectBegin/OnSelectEnd, and on a Fire1 click retargets the nav agent at
 * either the ground point or an interactable's interaction point. When the agent settles on an
 * interactable's target, the state pushes a turn followed by an AgentInteractionState, which lends
 * an AgentActionQueue to the interactable and runs whatever it queues.
 */
using System;
using System.Xml.Serialization;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

[AddComponentMenu("Scripts/Character/Main Character Controller")]
[RequireComponent(typeof(AgentActionSystem))]
public class MainCharacterController : MonoBehaviour
{
    // Components
    private AgentActionSystem agentActionSystem;

    /// <summary>
    /// Update returns true on every path; the click-to-move logic lives in UpdateInput, which
    /// Update calls before acting on a changed target.
    /// </summary>
    private class AgentControlledMoveState : AgentActionSystem.State
    {
        // Where to move to
        private Vector3 target;

        private Transform interactable;

        // Has the target changed?
        private bool targetDirty;

        private AgentInteractable currentlySelected;
        private AgentInteractable currentlyMovingTo = null;

        /// <summary>
        /// Starts frozen, so Update ignores input and navigation until DelayedEnable runs.
        /// </summary>
        private bool frozen = true;

        public AgentControlledMoveState()
        {
            // The state is constructed in Start, so the ten-minute span given to
            // DayCycle.AddDelayedEvent counts from the character's Start.
            DayCycle.instance.AddDelayedEvent(
                DelayedEnable,
                new System.TimeSpan(0, 10, 0));
        }

        /// <summary>
        /// Set by OnEnter and cleared by OnLeave; exposed through MainCharacterController.isIdle.
        /// </summary>
        public bool isActiveState { get; private set; }

        private void DelayedEnable(DayCycleEvent.Context context)
        {
            frozen = false;
        }

        /// <summary>
        /// Clearing interactable means that arriving at a plain ground point pushes no interaction.
        /// </summary>
        public void SetTarget(Vector3 target)
        {
            this.target = target;
            this.targetDirty = true;
            interactable = null;
        }

        /// <summary>
        /// Keeps the transform in interactable so that arrival can push the interaction; the stored
        /// point is only a request, which Update later snaps to the NavMesh.
        /// </summary>
        public void SetTarget(Transform target)
        {
            var interactable = target.GetComponent<AgentInteractable>();
            if (interactable != null)
            {
                this.target = interactable.interactionPoint;
            }
            else
            {
                this.target = target.position;
            }
            this.targetDirty = true;
            this.interactable = target;
        }

        /// <summary>
        /// Update the navigation system to match the current target.
        /// </summary>
        /// <param name="context">Context for navigation</param>
        public override bool Update(Context context)
        {
            // Returning true while frozen keeps the state in place without reading input.
            if (frozen)
                return true;

            UpdateInput();

            if (targetDirty)
            {
                NavMeshHit navMeshHit;
                // Looks for a NavMesh point within 1 unit of the requested target; if there is
                // none the destination is left unchanged, yet targetDirty is still cleared, so the
                // request is dropped until the next click.
                if (NavMesh.SamplePosition(target, out navMeshHit, 1.0f, NavMesh.AllAreas))
                {
                    target = navMeshHit.position;
                    context.navAgent.SetDestination(target);
                }
                targetDirty = false;
            }

            // Check to see if there's arrived, and if there's an interactable at the end
            if (!context.navAgent.pathPending && !(context.navAgent.remainingDistance > context.navAgent.stoppingDistance) &&  !context.navAgent.hasPath)
            {
                // Arrival needs the agent fully stopped and within 0.1 units of the snapped
                // target; for example, stopping 0.05 units away passes and the agent is then moved
                // exactly onto the point.
                if (context.navAgent.velocity.sqrMagnitude == 0f &&  Vector3.Distance(target, context.navAgent.transform.position) < 0.1f)
                {
                    context.navAgent.transform.position = target; // Exact position

                    if (interactable != null)
                    {
                        // The hover highlight is ended before the interaction starts, so it does
                        // not stay on during it.
                        if (currentlySelected != null)
                        {
                            currentlySelected.OnSelectEnd();
                            currentlySelected = null;
                        }

                        // First turns to the rotation the interactable computes from the agent's
                        // transform, then runs the interaction itself.
                        context.stateMachine.PushObjective(new AgentStateSequence(
                            new AgentActionSystem.State[] {
                                new AgentTurnToMatchRotation(
                                    interactable.GetComponent<AgentInteractable>().GetInteractionRotation(
                                        context.navAgent.transform)),
                                new AgentInteractionState(interactable)
                            }));
                        // Cleared so that the following frames, with the agent still standing on
                        // the target, do not push the interaction again.
                        interactable = null;
                    }
                }
            }

            return true;
        }

        private void UpdateInput()
        {
            RaycastHit hitInfo;
            // Only the Walkable and Interactable layers are hit here; a click that misses both
            // falls to the unmasked branch below.
            if (Physics.Raycast(
                Camera.main.ScreenPointToRay(Input.mousePosition),
                out hitInfo,
                Mathf.Infinity,
                LayerMask.GetMask(new string[] { "Walkable", "Interactable"})))
            {
                // Looked up on the parent chain so a child collider still finds its interactable;
                // hitting ground gives null.
                var interactable = hitInfo.transform.GetComponentInParent<AgentInteractable>();
                if (interactable != currentlySelected)
                {
                    if (currentlySelected != null)
                    {
                        currentlySelected.OnSelectEnd();
                    }

                    currentlySelected = interactable;
                    // The hovered object is remembered even when IsInteractable is false, but only
                    // an interactable one receives OnSelectBegin.
                    if (currentlySelected != null && currentlySelected.IsInteractable())
                    {
                        currentlySelected.OnSelectBegin();
                    }
                }
                else if (interactable == null && currentlySelected != null)
                {
                    currentlySelected.OnSelectEnd();
                    currentlySelected = null;
                }

                if (Input.GetButtonDown("Fire1"))
                {
                    // A click on ground, or on something other than the current destination;
                    // clicking the current destination again goes to the else branch.
                    if (currentlyMovingTo != currentlySelected || currentlySelected == null)
                    {
                        if (currentlyMovingTo != null)
                        {
                            // The previous destination is released only when the new click can
                            // replace it, that is, on ground or on an interactable object;
                            // clicking a non-interactable one leaves the old move running.
                            if (currentlySelected == null || currentlySelected.IsInteractable())
                            {
                                currentlyMovingTo.SendMessage("OnAgentEndInteract", SendMessageOptions.DontRequireReceiver);
                                currentlyMovingTo = null;
                            }
                        }

                        if (currentlySelected != null)
                        {
                            if (currentlySelected.IsInteractable())
                            {
                                currentlyMovingTo = currentlySelected;
                                SetTarget(currentlyMovingTo.transform);
                                // OnAgentBeginInteract is sent at click time, before the agent
                                // arrives and before OnAgentInteract is sent.
                                currentlyMovingTo.SendMessage("OnAgentBeginInteract", SendMessageOptions.DontRequireReceiver);
                            }
                        }
                        else
                        {
                            SetTarget(hitInfo.point);
                        }
                    }
                    else
                    {
                        // Clicking the current destination again only makes the next Update resend
                        // it to the nav agent.
                        targetDirty = true;
                    }
                }
            }
            else if (Input.GetButtonDown("Fire1"))
            {
                // Unmasked fallback for clicks on other layers; any OnPlayerClick receiver on the
                // hit object handles the click.
                if (Physics.Raycast(
                    Camera.main.ScreenPointToRay(Input.mousePosition),
                    out hitInfo))
                {
                    // A primitive way to completely eliminate the need to eliminate the ray trace
                    hitInfo.transform.SendMessage("OnPlayerClick", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Resets hover and destination tracking on entry and clears targetDirty so a target stored
        /// earlier is not resent; the previously hovered object gets no OnSelectEnd here.
        /// </summary>
        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            currentlyMovingTo = null;
            currentlySelected = null;
            isActiveState = true;
            targetDirty = false;
        }

        public override void OnLeave(AgentActionSystem.State.Context context)
        {
            // Clears the nav path so the agent stops once this state is left.
            context.navAgent.ResetPath();
            isActiveState = false;
        }
    }

    private AgentControlledMoveState movementController;

    // Things won't be replaced
    public class AgentActionQueue : AgentStateSequence
    {
        /// <summary>
        /// Starts with no states; QueueAction appends to the inherited stateList, so actions added
        /// while the queue runs play after those already queued.
        /// </summary>
        public AgentActionQueue() : base(new AgentActionSystem.State[] { })
        {}

        public void QueueAction(AgentActionSystem.State action)
        {
            // We're literally just hijacking this atm, as I had no structure for adding
            // to them mid execution.
            this.stateList.Enqueue(action);
        }
    }

    /// <summary>
    /// Runs one interaction: the interactable fills an AgentActionQueue when it is sent
    /// OnAgentInteract, and this state drives that queue through all three update phases.
    /// </summary>
    private class AgentInteractionState : AgentActionSystem.State
    {
        private Transform interactable;
        /// <summary>
        /// Handed to the interactable in OnEnter through AgentInteractionContext.
        /// </summary>
        private AgentActionQueue actionQueue = new AgentActionQueue();

        private bool finished = false;

        // Some dirty code
        private int tick = 0;

        public AgentInteractionState(Transform interactable)
        {
            this.interactable = interactable;
        }

        public override bool Update(Context context)
        {
            // finished is sticky: once any phase of the queue returns false, it stays true for the
            // rest of the state.
            finished |= !actionQueue.Update(context);
            return true;
        }

        public override bool FixedUpdate(Context context)
        {
            finished |= !actionQueue.FixedUpdate(context);
            return true;
        }

        public override bool LateUpdate(Context context)
        {
            finished |= !actionQueue.LateUpdate(context);
            if (finished)
            {
                // After the queue finishes, the obstacle is switched off and the state lingers:
                // tick goes from 0 to 5 over five LateUpdate calls, and the sixth call returns
                // false to end the state.
                NavMeshObstacle navObstacle = context.stateMachine.GetComponent<NavMeshObstacle>();
                navObstacle.enabled = false;

                if (tick < 5)
                {
                    tick++;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public override void OnEnter(Context context)
        {
            tick = 0;
            // While interacting, the character becomes a NavMeshObstacle and its NavMeshAgent is
            // switched off; OnLeave switches the agent back on.
            NavMeshObstacle navObstacle = context.stateMachine.GetComponent<NavMeshObstacle>();
            navObstacle.enabled = true;

            context.navAgent.enabled = false;

            // Sent before actionQueue.OnEnter, so the interactable can queue its actions before
            // the queue starts.
            interactable.SendMessage("OnAgentInteract",
                new AgentInteractionContext {
                    agent = context.navAgent.transform,
                    actionQueue = actionQueue
                });

            actionQueue.OnEnter(context);
        }

        public override void OnLeave(Context context)
        {
            actionQueue.OnLeave(context);
            context.navAgent.enabled = true;
        }
    }

    void Start()
    {
        // isIdle reads movementController, which is created here, so Start must run before isIdle
        // is read.
        this.agentActionSystem = GetComponent<AgentActionSystem>();
        this.movementController = new AgentControlledMoveState();
        this.agentActionSystem.PushObjective(movementController);
    }

    void Update()
    {
    }

    /// <summary>
    /// True while the movement state is entered, and false after its OnLeave.
    /// </summary>
    public bool isIdle { get { return movementController.isActiveState; } }
}
