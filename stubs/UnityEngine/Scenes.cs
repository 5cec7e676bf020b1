// Stand-in for the engine's UnityEngine.SceneManagement: scenes built by the host's registered builders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		internal string name;
		internal int buildIndex;
		internal bool loaded;
	}

	public enum LoadSceneMode { Single, Additive }

	public struct Scene : IEquatable<Scene>
	{
		internal readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		public string name => data?.name;
		public bool isLoaded => data != null && data.loaded;
		public int buildIndex => data?.buildIndex ?? -1;
		public int handle => data == null ? 0 : data.GetHashCode();
		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public bool Equals(Scene o) => data == o.data;
		public override bool Equals(object o) => o is Scene s && Equals(s);
		public override int GetHashCode() => handle;
		public override string ToString() => name ?? "";
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> buildOrder = new List<string>();
		static readonly List<SceneData> loaded = new List<SceneData>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> queue = new List<(string, LoadSceneMode, AsyncOperation)>();
		internal static SceneData active;
		static SceneData ddol;
		internal static SceneData DontDestroy => ddol ?? (ddol = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true });

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void Register(string name, Action build)
		{
			builders[name] = build;
			if (!buildOrder.Contains(name)) buildOrder.Add(name);
		}
		internal static void Reset()
		{
			builders.Clear(); buildOrder.Clear(); loaded.Clear(); queue.Clear();
			active = null; ddol = null; sceneLoaded = null;
		}

		public static int sceneCount => loaded.Count;
		public static Scene GetActiveScene() => new Scene(active);
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded || scene.data == ddol) return false;
			active = scene.data;
			return true;
		}
		public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));
		public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneBuildIndex, mode);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
			sceneBuildIndex >= 0 && sceneBuildIndex < buildOrder.Count ? LoadSceneAsync(buildOrder[sceneBuildIndex], mode) : LoadSceneAsync("#" + sceneBuildIndex, mode);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			queue.Add((sceneName, mode, op));
			return op;
		}

		// Queued loads finish in order at a frame boundary, each once its operation allows activation.
		internal static void ProcessLoads()
		{
			while (queue.Count > 0 && queue[0].op.allowSceneActivation)
			{
				var q = queue[0];
				queue.RemoveAt(0);
				Load(q.name, q.mode);
				q.op.Complete();
			}
		}

		internal static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Engine.objects.ToArray())
					if (!go.destroyed && go.tr.parentT == null && go.sceneData != ddol) Engine.DestroyNow(go);
				// The scenes cleared here are only marked unloaded, with no sceneUnloaded event,
				// which this stub lacks; Unity raises sceneUnloaded for each scene it unloads.
				foreach (var s in loaded) s.loaded = false;
				loaded.Clear();
			}
			var sd = new SceneData { name = name, buildIndex = buildOrder.IndexOf(name), loaded = true };
			loaded.Add(sd);
			// The active scene changes here with no activeSceneChanged event, which this stub
			// lacks; Unity raises that event when the active scene changes.
			if (mode == LoadSceneMode.Single || active == null || !active.loaded) active = sd;
			var prev = Engine.buildingScene;
			Engine.buildingScene = sd;
			Engine.BeginDefer();
			try { builders[name](); }
			finally { Engine.buildingScene = prev; Engine.EndDefer(); }
			sceneLoaded?.Invoke(new Scene(sd), mode);
		}
	}
}
