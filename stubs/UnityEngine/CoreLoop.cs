// Stand-in for the engine's player loop: lifecycle messages, the frame, coroutines, Invoke, destruction,
// message sending and Instantiate's hierarchy cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object current;
		internal Coroutine waitingOn;
		internal float resumeAt;
		internal int frame;
	}

	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until = -1;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (until < 0) until = Time.unscaledTime + waitTime;
				if (Time.unscaledTime < until) return true;
				until = -1; return false;
			}
		}
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Component> pending = new List<Component>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int deferDepth, assetDepth;
		internal static SceneData buildingScene;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		internal static void Reset()
		{
			foreach (var go in objects.ToArray()) foreach (var c in go.comps) c.destroyed = true;
			foreach (var go in objects) go.destroyed = true;
			objects.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); pending.Clear();
			deferDepth = assetDepth = 0; buildingScene = null;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
				m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
			return methods[key] = m;
		}

		internal static void Call(Component c, string name)
		{
			var m = FindMethod(c.GetType(), name, 0);
			if (m != null) Invoke(c, m, null);
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogError("Failed to call " + c.GetType().Name + "." + m.Name + ": " + e.Message); }
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, bool hasArg, object arg, SendMessageOptions options)
		{
			bool any = false;
			foreach (var g in targets.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.comps.ToArray())
				{
					if (c.destroyed) continue;
					var t = c.GetType();
					var m = hasArg ? FindMethod(t, name, 1) ?? FindMethod(t, name, 0) : FindMethod(t, name, 0) ?? FindMethod(t, name, 1);
					if (m == null) continue;
					any = true;
					object[] args = null;
					if (m.GetParameters().Length == 1)
					{
						var p = m.GetParameters()[0];
						args = new[] { hasArg ? arg : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null };
					}
					Invoke(c, m, args);
				}
			}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (var c in go.tr.children.ToArray())
				foreach (var g in Tree(c.go, includeInactive)) yield return g;
		}

		internal static IEnumerable<GameObject> Ancestors(GameObject go)
		{
			for (var t = go.tr; t != null; t = t.parentT) yield return t.go;
		}

		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (var go in objects.ToArray())
			{
				if (!go.Live) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- lifecycle ----
		internal static void WakeComponent(Component c)
		{
			if (deferDepth > 0) { pending.Add(c); return; }
			if (c.destroyed || !c.go.Live) return;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.enabledField && !b.enabledState && !c.destroyed && c.go.Live)
			{
				b.enabledState = true;
				Call(c, "OnEnable");
			}
		}

		internal static void Awaken(GameObject go)
		{
			if (go.isAsset) return;
			foreach (var g in Tree(go, false).ToArray())
				foreach (var c in g.comps.ToArray()) WakeComponent(c);
		}

		internal static void BeginDefer() => deferDepth++;
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			var list = pending.ToArray();
			pending.Clear();
			foreach (var c in list) WakeComponent(c);
		}

		internal static void DisableTree(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
			{
				if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(c, "OnDisable"); }
				if (c is MonoBehaviour mb) StopCoroutines(x => x.owner == mb);
			}
			foreach (var t in go.tr.children.ToArray()) DisableTree(t.go);
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject go)
			{
				if (!go.isAsset) DisableTree(go);
				Kill(go);
				go.tr.parentT?.children.Remove(go.tr);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(c, "OnDisable"); }
				KillComponent(c);
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (var c in go.comps.ToArray()) KillComponent(c);
			go.destroyed = true;
			objects.Remove(go);
			foreach (var t in go.tr.children.ToArray()) Kill(t.go);
		}

		static void KillComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb) { StopCoroutines(x => x.owner == mb); invokes.RemoveAll(i => i.owner == mb); }
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
		}

		// ---- frame ----
		static List<Behaviour> LiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (var go in objects.ToArray())
				if (go.Live) foreach (var c in go.comps) if (c is Behaviour b && b.enabledState) list.Add(b);
			return list;
		}

		static void Each(string message)
		{
			foreach (var b in LiveBehaviours())
				if (b.started && b.enabledState && !b.destroyed && b.go.Live) Call(b, message);
		}

		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			SceneManager.ProcessLoads();
			for (int pass = 0; pass < 8; pass++)
			{
				var fresh = LiveBehaviours().Where(b => !b.started).ToList();
				if (fresh.Count == 0) break;
				foreach (var b in fresh)
					if (!b.started && b.enabledState && !b.destroyed && b.go.Live) { b.started = true; Call(b, "Start"); }
			}
			while (Time.TakeFixedStep())
			{
				Each("FixedUpdate");
				Resume(1);
			}
			Each("Update");
			RunInvokes();
			Resume(0);
			Each("LateUpdate");
			foreach (var go in objects.ToArray())
				if (go.Live)
					foreach (var c in go.comps.ToArray())
						if (c.awoken && !c.destroyed && (!(c is Behaviour b) || b.enabledState) && go.Live) c.EngineTick();
			Resume(2);
			ProcessDestroys();
			SceneManager.ProcessLoads();
			Input.EndFrame();
		}

		internal static void ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var now = Time.time;
				var due = destroyQueue.Where(e => e.at <= now).ToList();
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(e => e.at <= now);
				foreach (var e in due) DestroyNow(e.obj);
			}
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				if (!invokes.Contains(inv)) continue;
				if (!Object.Alive(inv.owner)) { invokes.Remove(inv); continue; }
				invokes.Remove(inv);
				var m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Invoke(inv.owner, m, null);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy || mb.go.isAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, method = method };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> match)
		{
			foreach (var c in coroutines.Where(match).ToList()) Finish(c);
		}

		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		static void Advance(Coroutine c)
		{
			c.frame = Time.frameCount;
			c.waitingOn = null;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more) { Finish(c); return; }
			var y = c.current = c.routine.Current;
			switch (y)
			{
				case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
				case WaitForSecondsRealtime r: c.resumeAt = Time.unscaledTime + r.waitTime; break;
				case CustomYieldInstruction _: break;
				case IEnumerator e: c.waitingOn = StartCoroutine(c.owner, e, null); break;
				case Coroutine co: c.waitingOn = co; break;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitingOn != null) return c.waitingOn.done;
			switch (c.current)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case WaitForSecondsRealtime _: return Time.unscaledTime >= c.resumeAt;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		// kind 0: after Update, 1: after FixedUpdate, 2: end of frame
		static void Resume(int kind)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
				int k = c.current is WaitForFixedUpdate ? 1 : c.current is WaitForEndOfFrame ? 2 : 0;
				if (k != kind || (kind != 2 && c.frame >= Time.frameCount) || (kind == 0 && !Ready(c))) continue;
				Advance(c);
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// and the serialized ones are then copied again. Unity builds a fresh instance of
				// such an object and copies only its serialized fields, so the other fields start
				// from their initializers.
				var copy = original.ShallowCopy();
				CopyFields(original, copy, new Dictionary<object, object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			BeginDefer();
			try
			{
				root = CloneTree(src, map);
				foreach (var pair in map.ToArray())
				{
					if (!(pair.Key is Component sc)) continue;
					CopyFields(sc, pair.Value, map, 0);
					if (sc is Behaviour sb) ((Behaviour)pair.Value).enabledField = sb.enabledField;
				}
				root.name = src.name + "(Clone)";
				var t = root.tr;
				if (parent == null || worldStays) { t.position = src.tr.position; t.rotation = src.tr.rotation; }
				if (parent != null) t.SetParent(parent, worldStays);
				if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			}
			finally { EndDefer(); }
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { active = src.active, tag = src.tag, layer = src.layer, isStatic = src.isStatic };
			if (src.tr.GetType() != typeof(Transform)) g.tr.ReplaceWith(src.tr.GetType());
			g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			map[src] = g; map[src.tr] = g.tr;
			foreach (var c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if (!g.isAsset) pending.Add(n);
				map[c] = n;
			}
			foreach (var child in src.tr.children)
			{
				var cg = CloneTree(child.go, map);
				cg.tr.parentT = g.tr;
				g.tr.children.Add(cg.tr);
			}
			return g;
		}

		static readonly Assembly engineAssembly = typeof(Object).Assembly;
		static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (var t = src.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
			{
				bool engine = t.Assembly == engineAssembly;
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Arrays and lists nest here without limit, so jagged arrays and lists of lists count
			// as serializable and get copied. Unity's serializer does not handle nested
			// containers, so its clones do not carry such fields over.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == engineAssembly || UserSerializable(t);
		}

		static bool UserSerializable(Type t)
		{
			var asm = t.Assembly.GetName().Name;
			return !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& !asm.StartsWith("System") && !asm.StartsWith("Microsoft") && asm != "mscorlib" && asm != "netstandard";
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null field whose type is a user [Serializable] class stays null in the copy.
			// Unity's serializer gives such a field a new default instance, so a clone there does
			// not hold null in it.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (v is Delegate d)
				return d.Target is Object to && map.TryGetValue(to, out var nt) && d.GetInvocationList().Length == 1 ? Delegate.CreateDelegate(t, nt, d.Method) : d;
			if (t.IsValueType || v is string || v is Type || depth > 8) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList list && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (v is IDictionary dict && t.IsGenericType)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
				return nd;
			}
			if ((t.Assembly == engineAssembly && !(v is IEnumerable)) || UserSerializable(t))
			{
				var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}
	}
}
