// Stands in for the engine's navigation (the UnityEngine namespace of its 5.x line): the whole
// floor is walkable, so a path is the straight line to the destination, found at once. Each frame
// an enabled agent walks it at its speed, turning to face where it goes; on arrival it stops and
// has no path. Obstacles only keep their enabled state.
using System;

namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, mask = areaMask, hit = true };
			return true;
		}
	}

	public class NavMeshObstacle : Behaviour { }

	public class NavMeshAgent : Behaviour
	{
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int avoidancePriority { get; set; } = 50;
		public bool updateRotation { get; set; } = true;

		[NonSerialized] Vector3 target;
		public Vector3 destination { get => target; set => SetDestination(value); }
		[field: NonSerialized] public Vector3 velocity { get; set; }
		[field: NonSerialized] public bool hasPath { get; private set; }
		public bool pathPending => false;
		public bool isStopped { get; set; }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled) return false;
			this.target = target;
			hasPath = true;
			return true;
		}

		public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
		public void Move(Vector3 offset) => transform.position += offset;

		internal override void EngineTick()
		{
			if (!hasPath) return;
			if (isStopped) { velocity = Vector3.zero; return; }
			Vector3 pos = transform.position, to = target - pos;
			float dist = to.magnitude, step = speed * Time.deltaTime;
			if (dist - step <= stoppingDistance)
			{
				if (dist > stoppingDistance) transform.position = target - to / dist * stoppingDistance;
				ResetPath();
				return;
			}
			Vector3 dir = to / dist;
			transform.position = pos + dir * step;
			velocity = dir * speed;
			var flat = new Vector3(dir.x, 0, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
		}
	}
}
