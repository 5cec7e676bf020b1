// Stand-in for the engine's services: Time, Application, PlayerPrefs, Debug, Screen, TextAsset, Resources, AsyncOperation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		/// <summary>
		/// Inside FixedUpdate this still gives the frame's scaled delta and time keeps the frame
		/// time; Unity gives fixedDeltaTime and the fixed-step time there.
		/// </summary>
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		static float fixedPending;

		// FixedUpdate runs once per fixedDeltaTime of scaled time: not at all while timeScale is 0.
		internal static bool TakeFixedStep()
		{
			if (fixedPending < fixedDeltaTime) return false;
			fixedPending -= fixedDeltaTime;
			return true;
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * timeScale; time += deltaTime; fixedPending += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedPending = 0;
			fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0;
		}
	}

	public static class Application
	{
		static string assets, persistent;
		internal static bool quitRequested;
		internal static void SetFolders(string assetsPath, string persistentPath)
		{
			assets = Path.GetFullPath(assetsPath);
			persistent = Path.GetFullPath(persistentPath);
			Directory.CreateDirectory(persistent);
		}
		public static string dataPath => assets ?? Path.GetFullPath("Assets");
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static string persistentDataPath
		{
			get
			{
				if (persistent == null) SetFolders(dataPath, Path.Combine(Path.GetTempPath(), "standin-persistent"));
				return persistent;
			}
		}
		public static bool isPlaying => true;
		/// <summary>
		/// A fixed value in this stub; Unity returns the version set in the project's player
		/// settings.
		/// </summary>
		public static string version => "1.0";
		/// <summary>
		/// Only sets a flag and logs here; Unity closes the running player.
		/// </summary>
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// Only logs the address here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	// Kept in PlayerPrefs.txt under persistentDataPath, one "kind<TAB>key<TAB>value" line each.
	public static class PlayerPrefs
	{
		static Dictionary<string, (char kind, string value)> data;
		static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		internal static void Reset() { data = null; loadedFrom = null; }

		static Dictionary<string, (char kind, string value)> Data
		{
			get
			{
				if (data != null && loadedFrom == FilePath) return data;
				data = new Dictionary<string, (char kind, string value)>();
				loadedFrom = FilePath;
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var p = line.Split('\t');
						if (p.Length == 3) data[Unescape(p[1])] = (p[0][0], Unescape(p[2]));
					}
				return data;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				var c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Every set writes the whole file at once here; Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, char kind, string value) { Data[key] = (kind, value); Save(); }
		static bool TryGet(string key, char kind, out string value)
		{
			value = null;
			if (!Data.TryGetValue(key, out var e) || e.kind != kind) return false;
			value = e.value; return true;
		}

		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => TryGet(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => TryGet(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => TryGet(key, 's', out var v) ? v : defaultValue;
		public static void Save() => File.WriteAllLines(FilePath, Data.Select(p => p.Value.kind + "\t" + Escape(p.Key) + "\t" + Escape(p.Value.value)));
	}

	public static class Debug
	{
		static string Str(object m) => m == null ? "Null" : m.ToString();
		public static void Log(object message) => Console.Out.WriteLine(Str(message));
		/// <summary>
		/// The context is ignored here; Unity uses it to point at the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Str(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + Str(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Console.Out.WriteLine("Exception: " + exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Str(message)); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here; Unity reports the real size of the window or screen.
		/// </summary>
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		internal static void Reset() { width = 1280; height = 720; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => Encoding.UTF8.GetString(data);
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		/// <summary>
		/// Reports 0.9 from the start until the load is done; Unity's progress rises from 0.
		/// </summary>
		public float progress => isDone ? 1f : 0.9f;
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { isDone = true; completed?.Invoke(this); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Func<GameObject>> factories = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static void Reset() { factories.Clear(); assets.Clear(); }

		static Object Asset(string path)
		{
			if (assets.TryGetValue(path, out var a) && a) return a;
			if (!factories.TryGetValue(path, out var build)) return null;
			GameObject go;
			Engine.assetDepth++;
			try { go = build(); }
			finally { Engine.assetDepth--; }
			go.name = path.Substring(path.LastIndexOf('/') + 1);
			return assets[path] = go;
		}

		static Object Pick(Object o, Type type)
		{
			if (type.IsInstanceOfType(o)) return o;
			return o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
		}

		static TextAsset Text(string file)
		{
			var t = new TextAsset(File.ReadAllBytes(file));
			t.name = Path.GetFileNameWithoutExtension(file);
			return t;
		}

		static IEnumerable<string> Files(string dir, string stem) =>
			Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && (stem == null || Path.GetFileNameWithoutExtension(f) == stem)).OrderBy(f => f) : Enumerable.Empty<string>();

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			path = path.Trim('/');
			var a = Asset(path);
			if (a != null && Pick(a, type) is Object o) return o;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			var root = Path.Combine(Application.dataPath, "Resources");
			int cut = path.LastIndexOf('/');
			var file = Files(cut < 0 ? root : Path.Combine(root, path.Substring(0, cut)), path.Substring(cut + 1)).FirstOrDefault();
			return file == null ? null : Text(file);
		}

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static Object[] LoadAll(string path, Type type)
		{
			path = path.Trim('/');
			var keys = factories.Keys.Concat(assets.Keys).Distinct()
				.Where(k => path == "" || k == path || k.StartsWith(path + "/")).OrderBy(k => k).ToList();
			var found = keys.Select(k => Asset(k)).Where(a => a != null).Select(a => Pick(a, type)).Where(o => o != null).ToList();
			if (type.IsAssignableFrom(typeof(TextAsset)))
				found.AddRange(Files(Path.Combine(Application.dataPath, "Resources", path), null).Select(Text));
			return found.ToArray();
		}
	}
}
