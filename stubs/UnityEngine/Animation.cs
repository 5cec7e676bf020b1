// Stands in for the engine's animation: Animator keeps its parameters but has no states (a trigger
// stays set until the end of the frame after the one that set it, as if a transition used it);
// Animation and AnimationClip are data only; AnimationCurve evaluates its keys (Hermite, clamped).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> triggerFrames = new Dictionary<string, int>();

		public float speed { get; set; } = 1f;
		public string playedStateName { get; private set; }

		/// <summary>
		/// Any parameter name is stored when first set, unlike Unity, where a name missing from the
		/// controller is not set.
		/// </summary>
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
		public void SetInteger(string name, int value) => ints[name] = value;
		public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
		public void SetTrigger(string name) { bools[name] = true; triggerFrames[name] = Time.frameCount; }
		public void ResetTrigger(string name) { bools[name] = false; triggerFrames.Remove(name); }

		public bool IsInTransition(int layerIndex) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
		/// <summary>
		/// Play only records the name and no state changes, unlike Unity.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => playedStateName = stateName;

		internal override void EngineTick()
		{
			foreach (var t in triggerFrames.Where(p => p.Value < Time.frameCount).Select(p => p.Key).ToList()) ResetTrigger(t);
		}
	}

	public struct AnimatorStateInfo
	{
		public float length => 0f;
		public float normalizedTime => 0f;
		/// <summary>
		/// Every state gives these fixed values, unlike Unity, where they describe the state that
		/// is playing.
		/// </summary>
		public bool IsName(string name) => false;
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }
	}

	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Curve = new Keyframe[0];
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys { get => (Keyframe[])m_Curve.Clone(); set => m_Curve = value.OrderBy(k => k.time).ToArray(); }
		public int length => m_Curve.Length;
		// After the last key a looping curve starts over from its first key; otherwise it holds the last value.
		public WrapMode postWrapMode { get; set; }

		public float Evaluate(float time)
		{
			var k = m_Curve;
			if (k.Length == 0) return 0f;
			float span = k[k.Length - 1].time - k[0].time;
			if (postWrapMode == WrapMode.Loop && time > k[k.Length - 1].time && span > 0) time = k[0].time + (time - k[0].time) % span;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 0;
			while (time >= k[i + 1].time) i++;
			Keyframe a = k[i], b = k[i + 1];
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
