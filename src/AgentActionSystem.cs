/*
 * Runs a stack of agent states in which only the top state receives Update, FixedUpdate and
 * LateUpdate, and a false from any of them marks it for removal in LateUpdate. Pushes are queued
 * and applied at the end of LateUpdate, after any pop. A state below the top is left when covered
 * and entered again each time it becomes the top, so OnEnter and OnLeave can run several times on
 * one state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(NavMeshAgent))]
[AddComponentMenu("")]
public class AgentActionSystem : MonoBehaviour
{
    public abstract class State
    {
        public class Context
        {
            public NavMeshAgent navAgent { get; set; }
            public AgentActionSystem stateMachine { get; set; }
        }

        public virtual bool Update(Context context)
        {
            return true;
        }

        public virtual bool FixedUpdate(Context context)
        {
            return true;
        }

        public virtual bool LateUpdate(Context context)
        {
            return true;
        }

        public virtual void OnEnter(Context context)
        {
        }

        public virtual void OnLeave(Context context)
        {
        }
    }

    private Stack<State> objectives;
    private Queue<StateCommand> addedObjectives;
    private class StateCommand
    {
        public State obj;
        public Action<State> action;
    }

    private bool shouldPopState;
    private State.Context stateContext;

    public AgentActionSystem()
    {
        objectives = new Stack<State>();
        addedObjectives = new Queue<StateCommand>();
    }

    /// <summary>
    /// Only queues the push, which takes effect in the LateUpdate drain.
    /// </summary>
    public void PushObjective(State state)
    {
        addedObjectives.Enqueue(new StateCommand() { obj = state, action = PushObjective_Internal });
    }

    void PushObjective_Internal(State state)
    {
        if(objectives.Count > 0)
        {
            objectives.Peek().OnLeave(stateContext);
        }

        objectives.Push(state);
        objectives.Peek().OnEnter(stateContext);
        shouldPopState = false;
    }

    /// <summary>
    /// With byTheBook false the top is dropped without OnLeave, the state beneath gets no OnEnter,
    /// and a pending pop flag is kept.
    /// </summary>
    public void StopCurrentObjective(bool byTheBook = true)
    {
        if(objectives.Count > 0)
        {
            State current = objectives.Pop();

            if(byTheBook)
            {
                current.OnLeave(stateContext);

                if(objectives.Count > 0)
                {
                    objectives.Peek().OnEnter(stateContext);
                }

                shouldPopState = false;
            }
        }
    }

    /// <summary>
    /// With byTheBook each lower state is entered as it is uncovered and left on the next pass, so
    /// every remaining state sees OnEnter then OnLeave.
    /// </summary>
    public void StopAllObjectives(bool byTheBook = true)
    {
        while(objectives.Count > 0)
        {
            State current = objectives.Pop();

            if(byTheBook)
            {
                current.OnLeave(stateContext);

                if(objectives.Count > 0)
                {
                    objectives.Peek().OnEnter(stateContext);
                }
            }
        }

        shouldPopState = false;
    }

    /// <summary>
    /// stateContext stays null until this runs, so Stop calls made earlier pass null to the
    /// callbacks.
    /// </summary>
    void Start()
    {
        stateContext = new State.Context()
        {
            navAgent = GetComponent<NavMeshAgent>(),
            stateMachine = this
        };

        gameObject.AddComponent<AgentAnimator>();
    }

    void Update()
    {
        if(objectives.Count > 0)
        {
            // The flag is ORed across all three callbacks, so a false from Update or from any
            // FixedUpdate step this frame still ends the state in LateUpdate.
            shouldPopState |= !objectives.Peek().Update(stateContext);
        }
    }

    void FixedUpdate()
    {
        if(objectives.Count > 0)
        {
            shouldPopState |= !objectives.Peek().FixedUpdate(stateContext);
        }
    }

    void LateUpdate()
    {
        if(objectives.Count > 0)
        {
            shouldPopState |= !objectives.Peek().LateUpdate(stateContext);

            if(shouldPopState)
            {
                objectives.Pop().OnLeave(stateContext);

                if(objectives.Count > 0)
                {
                    objectives.Peek().OnEnter(stateContext);
                }

                shouldPopState = false;
            }
        }

        // Commands enqueued by callbacks during this loop run in the same drain, since Count is
        // rechecked each pass.
        while(addedObjectives.Count > 0)
        {
            StateCommand sc = addedObjectives.Dequeue();
            sc.action(sc.obj);
        }
    }
}
