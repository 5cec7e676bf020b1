/*
 * Each frame, feeds the NavMeshAgent's current speed into the Speed parameter of the first
 * Animator found on this object or its children.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class AgentAnimator : MonoBehaviour
{
    Animator anim;
    NavMeshAgent navAgent;

    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        navAgent = GetComponent<NavMeshAgent>();
    }

    protected virtual void Update()
    {
        if(anim != null)
            anim.SetFloat("Speed", navAgent.velocity.magnitude);
    }
}
