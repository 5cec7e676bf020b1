// Not an engine type: the host-facing side of the engine stand-in, used by example/ and tests/ to
// register scenes and prefabs, boot, step frames and drive the input devices.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static bool QuitRequested => Application.quitRequested;

		public static void Reset()
		{
			Engine.Reset();
			SceneManager.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.Reset();
			LayerMask.ResetLayers();
			Application.quitRequested = false;
		}

		public static void SetDataFolders(string assetsPath, string persistentDataPath) => Application.SetFolders(assetsPath, persistentDataPath);
		public static void RegisterLayer(int layer, string name) => LayerMask.RegisterLayer(layer, name);
		public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);
		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) => Resources.factories[resourcesPath.Trim('/')] = build;
		public static void RegisterAsset(string path, Object asset) => Resources.assets[path.Trim('/')] = asset;

		public static void Boot(string firstScene)
		{
			RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
			SceneManager.Load(firstScene, LoadSceneMode.Single);
			RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
		}

		static void RunInitializers(RuntimeInitializeLoadType when)
		{
			try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
			var stubs = typeof(Object).Assembly.GetName().Name;
			var methods = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == when);
			foreach (var m in methods.ToList())
			{
				try { m.Invoke(null, null); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
		}

		public static void Step(float deltaTime) => Engine.Frame(deltaTime);
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--) Step(1f / 60);
		}

		public static void SetMousePosition(Vector3 screenPoint) => Input.mouse = screenPoint;
		public static void Scroll(Vector2 delta) => Input.Scroll(delta);
		public static void Press(string buttonOrKey) => Input.Press(buttonOrKey);
		public static void Release(string buttonOrKey) => Input.Release(buttonOrKey);
	}
}
