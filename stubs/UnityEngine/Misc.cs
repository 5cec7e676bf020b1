// Stands in for the engine's online services (analytics and crash reporting, which here log each
// call and answer as a service that took it), its quality settings, and the networking namespace
// the project imports without using.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 5;
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string cloudProjectId, string appVersion = "", string appName = "")
			=> Debug.Log("Crash reporting started for " + cloudProjectId + " version " + appVersion);
	}
}

namespace UnityEngine.Networking
{
	// Holds the namespace, which the project imports but takes nothing from.
	internal static class NetworkingNamespace { }
}
