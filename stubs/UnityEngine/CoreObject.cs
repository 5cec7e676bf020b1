// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value ?? ""; }
		public int GetInstanceID() => id;
		public override int GetHashCode() => id;
		public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(b, null)) return !Alive(a);
			if (ReferenceEquals(a, null)) return !Alive(b);
			return false;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);
		public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, true, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (Alive(obj)) Engine.destroyQueue.Add((obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// This moves the whole root hierarchy of any object, without a warning. Unity logs a
			// warning when the target is not a root GameObject or a component on one.
			if (go != null) go.transform.root.gameObject.SetScene(SceneManager.DontDestroy);
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindLive(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => Engine.FindLive(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Engine.FindLive(type).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool active = true, isAsset;
		internal SceneData sceneData;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Engine.assetDepth > 0;
			if (!isAsset) { sceneData = Engine.buildingScene ?? SceneManager.active; Engine.objects.Add(this); }
			tr = (Transform)Activator.CreateInstance(typeof(Transform), true);
			tr.go = this;
			comps.Add(tr);
			if (!isAsset) Engine.WakeComponent(tr);
			foreach (var t in components) AddComponent(t);
		}

		public GameObject gameObject => this;
		public Transform transform => tr;
		/// <summary>
		/// Any integer is kept as the layer here. Unity accepts only layers 0 to 31 and reports an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, and null becomes Untagged. Unity throws when the
		/// tag being set is not defined in its tag list.
		/// </summary>
		public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
		/// <summary>
		/// Comparing against an undefined tag just gives false here, while Unity logs an error for
		/// a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) => tagName == t;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		public Scene scene => new Scene(sceneData);
		internal bool Live => !isAsset && !destroyed && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (value == active || destroyed) return;
			bool was = activeInHierarchy;
			active = value;
			if (was && !activeInHierarchy) Engine.DisableTree(this);
			else if (!was && activeInHierarchy) Engine.Awaken(this);
		}

		internal void SetScene(SceneData s)
		{
			sceneData = s;
			foreach (var c in tr.children) c.go.SetScene(s);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			// [DisallowMultipleComponent] is not checked here, so a second component of such a
			// type is added. Unity refuses to add it to an object that already has one.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in rc.Types)
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(tr)) tr.ReplaceWith(type);
				return tr;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!isAsset) Engine.WakeComponent(c);
			return c;
		}
		internal void Attach(Component c) { c.go = this; comps.Add(c); }

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public Component GetComponent(string type) { foreach (var c in comps) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
		public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive) => Engine.Tree(this, includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Engine.Tree(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Engine.Tree(this, includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.parentT)
				if (t.go.activeInHierarchy || isAsset) { var c = t.go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = tr; t != null; t = t.parentT)
				if (includeInactive || t.go.activeInHierarchy || isAsset) list.AddRange(t.go.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) => Engine.Send(new[] { this }, methodName, false, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.Send(new[] { this }, methodName, true, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(new[] { this }, methodName, false, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(new[] { this }, methodName, true, value, options);
		public void SendMessageUpwards(string methodName) => Engine.Send(Engine.Ancestors(this), methodName, false, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, object value) => Engine.Send(Engine.Ancestors(this), methodName, true, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => Engine.Send(Engine.Ancestors(this), methodName, false, null, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => Engine.Send(Engine.Ancestors(this), methodName, true, value, options);
		public void BroadcastMessage(string methodName) => Engine.Send(Engine.Tree(this, false), methodName, false, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => Engine.Send(Engine.Tree(this, false), methodName, true, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.Send(Engine.Tree(this, false), methodName, false, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Engine.Send(Engine.Tree(this, false), methodName, true, parameter, options);

		public static GameObject Find(string name)
		{
			var parts = name.TrimStart('/').Split('/');
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go.Live || go.name != parts[parts.Length - 1]) continue;
				var t = go.tr; int i = parts.Length - 1;
				while (i > 0 && t.parentT != null && t.parentT.name == parts[i - 1]) { t = t.parentT; i--; }
				if (i == 0 && (!name.StartsWith("/") || t.parentT == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// An unknown tag gives null here, whereas Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.Live && g.tagName == tag);
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.CompareTag(t);

		// Per-frame hook for stand-in components; the core calls it after LateUpdate.
		internal virtual void EngineTick() { }

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public void GetComponents<T>(List<T> results) => go.GetComponents(results);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type, false);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => go.GetComponentsInChildren(includeInactive, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName) => go.SendMessageUpwards(methodName);
		public void SendMessageUpwards(string methodName, object value) => go.SendMessageUpwards(methodName, value);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go.SendMessageUpwards(methodName, value, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		internal bool enabledState;
		public bool enabled
		{
			get => enabledField;
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (destroyed || go == null || !awoken || !go.Live) return;
				if (value && !enabledState) { enabledState = true; Engine.Call(this, "OnEnable"); }
				else if (!value && enabledState) { enabledState = false; Engine.Call(this, "OnDisable"); }
			}
		}
		public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var args = m.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.owner == this && c.routine == routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.method == methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
	}
}
