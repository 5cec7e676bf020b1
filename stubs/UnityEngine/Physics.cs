// Stands in for the engine's physics: box, capsule and sphere colliders in their objects' local
// frames, Physics.Raycast (nearest hit on live, enabled colliders of the masked layers), layer
// names, and OnTriggerEnter/OnTriggerExit when a collider starts/stops overlapping a trigger
// (world bounding boxes, checked once a frame). There are no rigid bodies and no forces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static LayerMask() { ResetLayers(); }

		[SerializeField] int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		// The host's layer table (EngineHost.RegisterLayer / Reset) on top of the engine's built-in layers.
		internal static void RegisterLayer(int layer, string name) => names[layer] = name;
		internal static void ResetLayers()
		{
			names.Clear();
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		public static int NameToLayer(string layerName) { foreach (var p in names) if (p.Value == layerName) return p.Key; return -1; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool found = false;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Cast(ray, maxDistance, out var hit) && (!found || hit.distance < hitInfo.distance)) { hitInfo = hit; found = true; }
			}
			return found;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The shape as a box in the object's local frame (a sphere or capsule by its enclosing box).
		internal abstract void LocalBox(out Vector3 center, out Vector3 size);

		public Bounds bounds
		{
			get
			{
				LocalBox(out var c, out var s);
				var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z) * 0.5f));
				return b;
			}
		}

		// The ray is taken into the local frame (an affine map keeps the ray parameter), so the
		// distance found there is the world distance. A ray starting inside the shape misses it.
		internal bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			var t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			if (!LocalCast(o, d, out float dist, out Vector3 n) || dist > maxDistance) return false;
			hit = new RaycastHit { point = ray.GetPoint(dist), distance = dist, normal = t.TransformDirection(n).normalized, collider = this };
			return true;
		}

		internal virtual bool LocalCast(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
		{
			LocalBox(out var c, out var s);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			dist = 0; normal = default;
			for (int a = 0; a < 3; a++)
			{
				float lo = c[a] - s[a] / 2, hi = c[a] + s[a] / 2;
				if (Math.Abs(d[a]) < 1e-9f) { if (o[a] < lo || o[a] > hi) return false; continue; }
				float t1 = (lo - o[a]) / d[a], t2 = (hi - o[a]) / d[a];
				var n = Vector3.zero; n[a] = -Math.Sign(d[a]);
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) { tmin = t1; normal = n; }
				tmax = Math.Min(tmax, t2);
			}
			if (tmin > tmax || tmin < 0) return false;
			dist = tmin;
			return true;
		}

		static int checkedFrame = -1;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// The first collider ticked in a frame checks every pair that involves a trigger.
		internal override void EngineTick()
		{
			if (checkedFrame == Time.frameCount) return;
			checkedFrame = Time.frameCount;
			var all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).OrderBy(c => c.GetInstanceID()).ToArray();
			var boxes = all.Select(c => c.bounds).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j])) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) Send(a, b, "OnTriggerEnter");
				}
			foreach (var p in touching)
				if (!now.Contains(p) && p.Item1 != null && p.Item2 != null) Send(p.Item1, p.Item2, "OnTriggerExit");
			touching = now;
		}

		static void Send(Collider a, Collider b, string message)
		{
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (b != null && a != null) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * radius * 2; }

		internal override bool LocalCast(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
		{
			var oc = o - center;
			float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(d, oc), c = Vector3.Dot(oc, oc) - radius * radius;
			float disc = b * b - 4 * a * c;
			dist = c < 0 || disc < 0 ? -1 : (-b - (float)Math.Sqrt(disc)) / (2 * a);
			normal = o + d * dist - center;
			return dist >= 0;
		}
	}

	// Cast and overlapped as the box around it: radius across, height along its axis (0 x, 1 y, 2 z).
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = Vector3.one * radius * 2;
			s[direction] = Math.Max(height, radius * 2);
		}
	}
}
