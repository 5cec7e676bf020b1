/*
 * Wraps the Steamworks achievement, stat and screenshot calls in a MonoBehaviour. Achievements are
 * chosen by the enum and turned into Steam API names by AchivementAsString, while stat names are
 * separate constants. Start runs a coroutine that waits for SteamManager.Initialized, then caches
 * the user's Steam ID for PaintingsSold and turns on screenshot hooking. Each public bool method
 * first checks SteamManager.Initialized and returns false when Steam is not ready. The increment
 * methods read a stat, add one, show a progress popup or unlock an achievement at set counts, and
 * then write the stat back.
 */
using Steamworks;
using System.Collections;
using System.Linq;
using UnityEngine;

public class SteamIntegration : MonoBehaviour
{
    /// <summary>
    /// Each value except None has a matching API name constant below; None maps to no name and is
    /// treated separately by the get and set methods.
    /// </summary>
    public enum Achivement
    {
        None = 0,
        CompleteAct1 = 1,
        CompleteAct2_1 = 2,
        CompleteAct2_2 = 3,
        CompleteAct3_1 = 4,
        CompleteAct3_2 = 5,
        CompleteAct3_3 = 6,
        CompleteAct3_4 = 7,
        DiscoverAllEndings = 8,
        EconomyViewed = 9,
        BManRejected = 10,
        PaintingTrashed = 11,
        ZeroOriginality = 12,
        Clear3Min = 13,
        TimeSpent15Min = 14,
        Sold10Paintings = 15,
        Sold50Paintings = 16,
        Sold100Paintings = 17,
        SprayCanUsed = 18,
        SteadyPenUsed = 19,
        Click500SoundObjects = 20,
        Reject20Bids = 21,
        Earn9000OnPainting = 22,
        ReachEuphoria = 23,
        FullColorPainting = 24,
        EmptyPainting = 25,
    }

    /// <summary>
    /// Achievement API names passed to SteamUserStats; AchivementAsString returns these for the
    /// enum values of the same name.
    /// </summary>
    public const string CompleteAct1 = "Act_1_Win";
    public const string CompleteAct2_1 = "Act_2_1_Win";
    public const string CompleteAct2_2 = "Act_2_2_Win";
    public const string CompleteAct3_1 = "Act_3_1_Win";
    public const string CompleteAct3_2 = "Act_3_2_Win";
    public const string CompleteAct3_3 = "Act_3_3_Win";
    public const string CompleteAct3_4 = "Act_3_4_Win";
    public const string DiscoverAllEndings = "All_Ending_Scenes_Shown";
    public const string EconomyViewed = "Economy_Viewed_First_Time";
    public const string BManRejected = "Reject_Baguetteman_Bid";
    public const string PaintingTrashed = "Trash_Painting";
    public const string ZeroOriginality = "0_Originality_Painting";
    public const string Clear3Min = "Clear_Painting_3_Minutes";
    public const string TimeSpent15Min = "Time_Spent_15_Minutes";
    public const string Sold10Paintings = "Sold_10";
    public const string Sold50Paintings = "Sold_50";
    public const string Sold100Paintings = "Sold_100";
    public const string SprayCanUsed = "SprayCan_Used";
    public const string SteadyPenUsed = "SteadyPen_Used";
    public const string Click500SoundObjects = "Click_SoundObjects_500";
    public const string Reject20Bids = "Reject_20";
    public const string Earn9000OnPainting = "Painting_Sold_For_Over_9000";
    public const string ReachEuphoria = "Reach_Act3EndSequence";
    public const string FullColorPainting = "Painting_With_All_Colors";
    public const string EmptyPainting = "Place_Empty_Painting";

    #region Stats
    /// <summary>
    /// Stat names read with GetStat or GetUserStat and written back with SetStat by the increment
    /// methods.
    /// </summary>
    public const string StatSold = "P_SOLD";
    public const string StatClicks = "SOUND_CLICKS";
    public const string StatBidRejects = "BID_REJECTIONS";
    #endregion Stats

    /// <summary>
    /// Stays at its default value until Init runs after Steam is initialized; PaintingsSold passes
    /// it to GetUserStat.
    /// </summary>
    CSteamID steamId;

    /// <summary>
    /// Returns null for None and for any value the switch does not list, so callers must keep None
    /// away from Steam calls.
    /// </summary>
    public static string AchivementAsString(Achivement achievement)
    {
        switch (achievement)
        {
            case Achivement.CompleteAct1: return CompleteAct1;
            case Achivement.CompleteAct2_1: return CompleteAct2_1;
            case Achivement.CompleteAct2_2: return CompleteAct2_2;
            case Achivement.CompleteAct3_1: return CompleteAct3_1;
            case Achivement.CompleteAct3_2: return CompleteAct3_2;
            case Achivement.CompleteAct3_3: return CompleteAct3_3;
            case Achivement.CompleteAct3_4: return CompleteAct3_4;
            case Achivement.DiscoverAllEndings: return DiscoverAllEndings;
            case Achivement.EconomyViewed: return EconomyViewed;
            case Achivement.BManRejected: return BManRejected;
            case Achivement.PaintingTrashed: return PaintingTrashed;
            case Achivement.ZeroOriginality: return ZeroOriginality;
            case Achivement.Clear3Min: return Clear3Min;
            case Achivement.TimeSpent15Min: return TimeSpent15Min;
            case Achivement.Sold10Paintings: return Sold10Paintings;
            case Achivement.Sold50Paintings: return Sold50Paintings;
            case Achivement.Sold100Paintings: return Sold100Paintings;
            case Achivement.SprayCanUsed: return SprayCanUsed;
            case Achivement.SteadyPenUsed: return SteadyPenUsed;
            case Achivement.Click500SoundObjects: return Click500SoundObjects;
            case Achivement.Reject20Bids: return Reject20Bids;
            case Achivement.Earn9000OnPainting: return Earn9000OnPainting;
            case Achivement.ReachEuphoria: return ReachEuphoria;
            case Achivement.FullColorPainting: return FullColorPainting;
            case Achivement.EmptyPainting: return EmptyPainting;
            default: return null;
        }
    }

    private void Start()
    {
        StartCoroutine(Init());
    }

    /// <summary>
    /// WaitUntil re-checks the condition each frame, so this resumes on the first frame Steam
    /// reports ready; hooking screenshots makes Steam leave captures to the game, which supplies
    /// them through WriteScreenshot.
    /// </summary>
    IEnumerator Init()
    {
        yield return new WaitUntil(() => SteamManager.Initialized);
        steamId = SteamUser.GetSteamID();

        SteamScreenshots.HookScreenshots(true);
    }

    /// <summary>
    /// The return value is whether the Steam query succeeded, and pbAchieved is the unlocked state;
    /// both are false if Steam is not ready or None is passed.
    /// </summary>
    public bool GetUserAchievement(Achivement achievement, out bool pbAchieved)
    {
        if (SteamManager.Initialized && achievement != Achivement.None)
            return SteamUserStats.GetAchievement(AchivementAsString(achievement), out pbAchieved);
        else
        {
            pbAchieved = false;
            return false;
        }
    }

    /// <summary>
    /// None returns true with no Steam call, so it acts as nothing to unlock; because &amp;&amp;
    /// short-circuits, StoreStats runs only if SetAchievement succeeded.
    /// </summary>
    public bool SetUserAchievement(Achivement achievement)
    {
        if (SteamManager.Initialized)
        {
            if (achievement == Achivement.None) return true;
            return SteamUserStats.SetAchievement(AchivementAsString(achievement)) && SteamUserStats.StoreStats();
        }
        else
            return false;
    }

    /// <summary>
    /// Reads the stat for the cached steamId through GetUserStat rather than GetStat; sold is 0
    /// when Steam is not ready.
    /// </summary>
    public bool PaintingsSold(out int sold)
    {
        if (SteamManager.Initialized)
            return SteamUserStats.GetUserStat(steamId, SteamIntegration.StatSold, out sold);
        else
        {
            sold = 0;
            return false;
        }
    }

    /// <summary>
    /// For example, a stored count of 9 becomes 10, which unlocks Sold_10 and stores stats, and
    /// SetStat then records 10; SetStat changes the local value, so sending it to Steam relies on a
    /// later StoreStats.
    /// </summary>
    public bool IncrementPaintingsSold()
    {
        int sold;
        if (SteamManager.Initialized && PaintingsSold(out sold))
        {
            sold += 1;

            // The three if chains are separate so each achievement's threshold is checked on its
            // own; the tests use equality, so progress shows only at exactly 5, 25 and 70, and
            // unlocking only at exactly 10, 50 and 100.
            if (sold == 5)
            {
                SteamUserStats.IndicateAchievementProgress(SteamIntegration.Sold10Paintings, (uint)sold, 10);
            }
            else if (sold == 10)
            {
                SteamUserStats.SetAchievement(SteamIntegration.Sold10Paintings);
                SteamUserStats.StoreStats();
            }

            if (sold == 25)
            {
                SteamUserStats.IndicateAchievementProgress(SteamIntegration.Sold50Paintings, (uint)sold, 50);
            }
            else if (sold == 50)
            {
                SteamUserStats.SetAchievement(SteamIntegration.Sold50Paintings);
                SteamUserStats.StoreStats();
            }

            if (sold == 70)
            {
                SteamUserStats.IndicateAchievementProgress(SteamIntegration.Sold100Paintings, (uint)sold, 100);
            }
            else if (sold == 100)
            {
                SteamUserStats.SetAchievement(SteamIntegration.Sold100Paintings);
                SteamUserStats.StoreStats();
            }

            return SteamUserStats.SetStat(SteamIntegration.StatSold, sold);
        }
        return false;
    }

    public bool IncrementSoundClicks()
    {
        int clicks;
        if (SteamManager.Initialized && SteamUserStats.GetStat(SteamIntegration.StatClicks, out clicks))
        {
            clicks += 1;

            // Shows progress at 50, 100 and so on up to 450, then unlocks at exactly 500; counts
            // above 500 trigger nothing.
            if (clicks % 50 == 0 && clicks < 500)
            {
                SteamUserStats.IndicateAchievementProgress(SteamIntegration.Click500SoundObjects, (uint)clicks, 500);
            }
            else if (clicks == 500)
            {
                SteamUserStats.SetAchievement(SteamIntegration.Click500SoundObjects);
                SteamUserStats.StoreStats();
            }

            return SteamUserStats.SetStat(SteamIntegration.StatClicks, clicks);
        }
        return false;
    }

    /// <summary>
    /// Unity's GetPixels32 lists rows from the bottom up, while Steam takes raw RGB rows from the
    /// top down, so alpha is dropped and the row order is flipped before writing.
    /// </summary>
    public void WriteScreenshot(Texture2D texture)
    {
        byte[] bytes = texture.GetPixels32().SelectMany(c => new[] { c.r, c.g, c.b }).ToArray();
        byte[] correctedBytes = new byte[bytes.Length];

        int rowStride = texture.width * 3;

        for (int i = 0; i < texture.height; i++)
        {
            // The j + 2 < rowStride test keeps each three-byte pixel inside the row; for a texture
            // 4 rows high, source row 0 (the bottom) lands in destination row 3.
            for (int j = 0; j + 2 < rowStride; j += 3)
            {
                correctedBytes[(texture.height - 1 - i) * rowStride + j] = bytes[i * rowStride + j];
                correctedBytes[(texture.height - 1 - i) * rowStride + j + 1] = bytes[i * rowStride + j + 1];
                correctedBytes[(texture.height - 1 - i) * rowStride + j + 2] = bytes[i * rowStride + j + 2];
            }
        }
        // The size argument is the byte count, which is width * height * 3.
        SteamScreenshots.WriteScreenshot(correctedBytes, (uint)correctedBytes.Length, texture.width, texture.height);
    }

    public bool IncrementRejections()
    {
        int rejected;
        if (SteamManager.Initialized && SteamUserStats.GetStat(StatBidRejects, out rejected))
        {
            rejected += 1;

            // Shows progress at 10 rejections and unlocks at exactly 20, the same pattern as the
            // other counters.
            if (rejected == 10)
            {
                SteamUserStats.IndicateAchievementProgress(SteamIntegration.Reject20Bids, (uint)rejected, 20);
            }
            else if (rejected == 20)
            {
                SteamUserStats.SetAchievement(SteamIntegration.Reject20Bids);
                SteamUserStats.StoreStats();
            }

            return SteamUserStats.SetStat(SteamIntegration.StatBidRejects, rejected);
        }
        return false;
    }
}
