/*
 * Turns the agent toward a target rotation, either a fixed one flattened to its yaw in the
 * constructor or a transform's rotation.
 */
using UnityEngine;

public class AgentTurnToMatchRotation : AgentActionSystem.State
{
    public Quaternion target;
    public Transform targetTransform;

    public AgentTurnToMatchRotation(Quaternion target)
    {
        this.target = Quaternion.LookRotation(Vector3.ProjectOnPlane(target * Vector3.forward, Vector3.up), Vector3.up);
    }

    public AgentTurnToMatchRotation(Transform target)
    {
        this.targetTransform = target;
    }

    public override bool Update(Context context)
    {
        Transform agentTransform = context.navAgent.transform;
        Quaternion targetRotation = targetTransform != null ? targetTransform.rotation : target;
        // The rate is 180 plus 180 times the squared fraction of a half turn: 90 degrees off gives
        // 225 per second and 180 off gives 360.
        agentTransform.rotation = Quaternion.RotateTowards(agentTransform.rotation, targetRotation, (180.0f + 180.0f * (Quaternion.Angle(agentTransform.rotation, targetRotation)/180.0f) * (Quaternion.Angle(agentTransform.rotation, targetRotation) / 180.0f)) * Time.deltaTime);

        return Quaternion.Angle(agentTransform.rotation, targetRotation) > 0.5f;
    }
}
