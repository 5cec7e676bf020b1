// Stands in for the store client (Steamworks and its usual SteamManager start script), written from
// SteamIntegration's calls. The store is local: achievements and stats live in memory and are
// kept in steam_stats.txt under Application.persistentDataPath (read on first use, written by
// StoreStats); a written screenshot is kept as a PNG under persistentDataPath/screenshots.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	/// <summary>
	/// Always true here; the real SteamManager reports whether the client API started.
	/// </summary>
	public static bool Initialized => true;
}

namespace Steamworks
{
	[Serializable]
	public struct CSteamID : IEquatable<CSteamID>
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
		public override bool Equals(object other) => other is CSteamID id && Equals(id);
		public override int GetHashCode() => m_SteamID.GetHashCode();
		public static bool operator ==(CSteamID a, CSteamID b) => a.Equals(b);
		public static bool operator !=(CSteamID a, CSteamID b) => !a.Equals(b);
		public override string ToString() => m_SteamID.ToString();
	}

	public struct ScreenshotHandle
	{
		public uint m_ScreenshotHandle;
		public ScreenshotHandle(uint value) { m_ScreenshotHandle = value; }
	}

	public static class SteamUser
	{
		internal static readonly CSteamID Local = new CSteamID(1);
		public static CSteamID GetSteamID() => Local;
	}

	public static class SteamUserStats
	{
		static string loadedFrom;
		static readonly HashSet<string> achieved = new HashSet<string>();
		static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

		static string FilePath => Path.Combine(Application.persistentDataPath, "steam_stats.txt");

		// Loaded again whenever the data folder changed (a host or a test may set a fresh one).
		static void Load()
		{
			if (loadedFrom == FilePath) return;
			loadedFrom = FilePath;
			achieved.Clear(); stats.Clear();
			if (!File.Exists(loadedFrom)) return;
			foreach (var parts in File.ReadAllLines(loadedFrom).Select(l => l.Split(' ')))
			{
				if (parts[0] == "achievement" && parts.Length > 1) achieved.Add(parts[1]);
				else if (parts[0] == "stat" && parts.Length > 2) stats[parts[1]] = int.Parse(parts[2]);
			}
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved) { Load(); pbAchieved = achieved.Contains(pchName); return true; }
		public static bool SetAchievement(string pchName) { Load(); achieved.Add(pchName); return true; }
		/// <summary>
		/// Always returns true, with 0 for a stat never set; Steamworks returns false for an
		/// unknown stat name.
		/// </summary>
		public static bool GetStat(string pchName, out int pData) { Load(); stats.TryGetValue(pchName, out pData); return true; }
		public static bool SetStat(string pchName, int nData) { Load(); stats[pchName] = nData; return true; }

		public static bool GetUserStat(CSteamID steamIDUser, string pchName, out int pData)
		{
			pData = 0;
			return steamIDUser == SteamUser.Local && GetStat(pchName, out pData);
		}

		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
		{
			// Steamworks shows a progress popup in the client overlay; this stub only logs.
			Debug.Log("Achievement progress " + pchName + ": " + nCurProgress + "/" + nMaxProgress);
			return true;
		}

		public static bool StoreStats()
		{
			Load();
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllLines(loadedFrom, achieved.Select(a => "achievement " + a).Concat(stats.Select(s => "stat " + s.Key + " " + s.Value)));
			return true;
		}
	}

	public static class SteamScreenshots
	{
		static bool hooked;
		static uint written;

		/// <summary>
		/// This stub only stores the flag; in Steamworks it makes the client pass screenshot
		/// requests to the game.
		/// </summary>
		public static void HookScreenshots(bool bHook) => hooked = bHook;

		// pubRGB: 3 bytes a pixel, rows from the top down.
		public static ScreenshotHandle WriteScreenshot(byte[] pubRGB, uint cubRGB, int nWidth, int nHeight)
		{
			if (cubRGB != (uint)(nWidth * nHeight * 3) || pubRGB.Length < cubRGB) return new ScreenshotHandle(0);
			var dir = Path.Combine(Application.persistentDataPath, "screenshots");
			Directory.CreateDirectory(dir);
			var handle = new ScreenshotHandle(++written);
			using (var f = File.Create(Path.Combine(dir, "screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + written + ".png")))
				new StbImageWriteSharp.ImageWriter().WritePng(pubRGB, nWidth, nHeight, StbImageWriteSharp.ColorComponents.RedGreenBlue, f);
			return handle;
		}
	}
}
