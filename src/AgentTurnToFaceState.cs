/*
 * Turns the agent about the vertical axis toward a point or a transform, the transform taking
 * priority when set.
 */
using UnityEngine;

public class AgentTurnToFaceState : AgentActionSystem.State
{
    public Vector3 target = Vector3.zero;
    public Transform targetTransform;
    public AgentTurnToFaceState(Vector3 target)
    {
        this.target = target;
    }

    public AgentTurnToFaceState(Transform target)
    {
        this.targetTransform = target;
    }

    public override bool Update(Context context)
    {
        Transform agentTransform = context.navAgent.transform;
        Vector3 targetWithoutY = targetTransform != null ? targetTransform.position : target;
        targetWithoutY = Vector3.ProjectOnPlane(targetWithoutY - agentTransform.position, Vector3.up);
        Quaternion currentToTargetRotation = Quaternion.LookRotation((targetWithoutY).normalized, Vector3.up);
        // The turn rate in degrees per second is 90 plus the remaining angle: 90 degrees off turns
        // at 180 per second, slowing toward 90 near the target.
        agentTransform.rotation = Quaternion.RotateTowards(agentTransform.rotation, currentToTargetRotation, (90.0f + Quaternion.Angle(agentTransform.rotation, currentToTargetRotation)) * Time.deltaTime);
        
        return Quaternion.Angle(agentTransform.rotation, currentToTargetRotation) > 0.5f;
    }
}
