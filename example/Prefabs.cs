// The example host's Resources prefabs: the [ResourceSingleton] objects (Player, SceneTransitioner,
// TranslationStore), the shared audio mixer and the UI sprites the notifications load.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Register creates the shared audio mixer objects, then registers three prefab builders and three
/// sprite assets with EngineHost. The mixer groups and snapshots live in static fields that
/// MainScene and MenuContent read, so Register has to run before those scenes are built.
/// BuildPlayer links PlayerEconomy into Player. BuildTransitioner assembles the curtains, the act
/// title card with its seven act entries and the audience sounds, and hands them to
/// SceneTransitioner or AudienceController. CurtainAnimation watches each curtain Animator's "Open"
/// bool and plays the matching sound through a CurtainSoundPlayer.
/// </summary>
public static class Prefabs
{
    // One mixer asset for the whole run: two groups and the two snapshots the scenes blend between.
    public static AudioMixer Mixer;
    public static AudioMixerGroup Sounds, Music;
    public static AudioMixerSnapshot MainShot, TripShot;

    public static void Register()
    {
        // The mixer must exist before the groups and snapshots are created on it.
        Mixer = new AudioMixer("MainMixer");
        Sounds = new AudioMixerGroup(Mixer, "Sounds");
        Music = new AudioMixerGroup(Mixer, "Music");
        MainShot = new AudioMixerSnapshot(Mixer, "Main");
        TripShot = new AudioMixerSnapshot(Mixer, "Trip");

        EngineHost.RegisterPrefab("Player", BuildPlayer);
        EngineHost.RegisterPrefab("SceneTransitioner", BuildTransitioner);
        EngineHost.RegisterPrefab("TranslationStore", BuildTranslationStore);
        // Substring(3) drops the "UI/" prefix, so the sprite registered at "UI/AlertImage" is
        // named "AlertImage".
        foreach (var sprite in new[] { "UI/AlertImage", "UI/NotificationImage", "UI/TooltipImage" })
        {
            var s = Build.BlankSprite();
            s.name = sprite.Substring(3);
            EngineHost.RegisterAsset(sprite, s);
        }
    }

    static GameObject BuildPlayer()
    {
        var go = Build.Go("Player");
        var economy = Build.Add<PlayerEconomy>(go);
        Build.Add<PlayerData>(go);
        // Player's _economy points at the PlayerEconomy on the same object; PlayerData is added
        // without a link.
        Build.Set(Build.Add<Player>(go), "_economy", economy);
        return go;
    }

    static GameObject BuildTranslationStore()
    {
        var go = Build.Go("TranslationStore");
        // Only English is marked primary; the German entry keeps primary at its default of false.
        Build.Add<TranslationStore>(go).translations = new[]
        {
            new Translation { key = "en", name = "English", primary = true },
            new Translation { key = "de", name = "Deutsch" },
        };
        return go;
    }

    static GameObject BuildTransitioner()
    {
        var go = Build.Go("SceneTransitioner");
        var st = Build.Add<SceneTransitioner>(go);

        // The curtains in front of the stage, each driven by its Animator's "Open" bool.
        var curtains = Build.Go("Curtains", go.transform).transform;
        // Both curtains get an Animator and a CurtainAnimation, but only the left one gets a
        // CurtainSoundPlayer, so each open or close plays one sound, not two.
        var left = Build.Go("LeftCurtain", curtains, typeof(Animator), typeof(CurtainAnimation));
        var right = Build.Go("RightCurtain", curtains, typeof(Animator), typeof(CurtainAnimation));
        var sound = Build.Add<CurtainSoundPlayer>(left);
        // The source is built with the open clip's name, and both clips are assigned to the
        // player.
        sound.CurtainAudioSource = Build.Source(left, "CurtainOpen", 2f);
        sound.OpenCurtain = Build.Clip("CurtainOpen", 2f);
        sound.CloseCurtain = Build.Clip("CurtainClose", 2f);
        Build.Set(st, "lCurtain", left.GetComponent<Animator>());
        Build.Set(st, "rCurtain", right.GetComponent<Animator>());
        // The open and close Animation components sit on their own children of Curtains, with no
        // clips set here.
        Build.Set(st, "openAnimation", Build.Go("OpenAnimation", curtains, typeof(Animation)).GetComponent<Animation>());
        Build.Set(st, "closeAnimation", Build.Go("CloseAnimation", curtains, typeof(Animation)).GetComponent<Animation>());

        // The act title card: a full-screen canvas with a backdrop, the title and the subtitle.
        var canvas = Build.Rect("ActTextCanvas", go.transform, 640, 360, 1280, 720);
        Build.Add<Canvas>(canvas.gameObject);
        var panel = Build.Rect("ActTextPanel", canvas, 640, 360, 1280, 720);
        // A full-size black backdrop; the title and subtitle above it start empty, at y 400 and
        // 340.
        Build.Add<Image>(panel.gameObject).color = Color.black;
        var title = Build.Label("Title", panel, "");
        var subtitle = Build.Label("Subtitle", panel, "");
        title.rectTransform.position = new Vector3(640, 400, 0);
        subtitle.rectTransform.position = new Vector3(640, 340, 0);
        Build.Set(st, "actTextPanel", panel);
        Build.Set(st, "transitionTextTitle", title);
        Build.Set(st, "transitionTextSubtitle", subtitle);
        // Seven entries keyed by actName. Entries within one act share a title and differ only in
        // subtitle, so "Act3.2" gives "Act III" over "For the Designers".
        Build.Set(st, "transitionText", new[]
        {
            new TransitionText { actName = "Act1.1", title = "Act I", subTitle = "An empty gallery" },
            new TransitionText { actName = "Act2.1", title = "Act II", subTitle = "With the Mats" },
            new TransitionText { actName = "Act2.2", title = "Act II", subTitle = "With the Punks" },
            new TransitionText { actName = "Act3.1", title = "Act III", subTitle = "For the Minimalists" },
            new TransitionText { actName = "Act3.2", title = "Act III", subTitle = "For the Designers" },
            new TransitionText { actName = "Act3.3", title = "Act III", subTitle = "For the Expressionists" },
            new TransitionText { actName = "Act3.4", title = "Act III", subTitle = "For the Aristocrats" },
        });
        // This is the same snapshot MenuContent gives the AudioTripController as mainShot.
        st.mainShot = MainShot;

        // The crowd behind the curtains.
        var audience = Build.Go("Audience", go.transform);
        var ac = Build.Add<AudienceController>(audience);
        // The audience loop repeats, while the hush source is left non-looping.
        ac.audienceLoopSource = Build.Source(Build.Go("AudienceLoop", audience.transform), "AudienceLoop", 30f);
        ac.audienceLoopSource.loop = true;
        ac.audienceEndSource = Build.Source(Build.Go("AudienceEnd", audience.transform), "AudienceHush", 2f);
        ac.MenuIntro = Build.Clip("MenuIntro", 8f);
        ac.audienceStartVolume = 0.8f;
        ac.audienceMusicVolume = 0.3f;
        ac.fadeSpeed = 0.5f;
        return go;
    }
}

// Stands in for the curtain's animator states and their clip events: a change of the Animator's "Open"
// bool plays the open or close clip, whose event plays the curtain sound.
public class CurtainAnimation : MonoBehaviour
{
    /// <summary>
    /// Last value seen of "Open". It starts false, so a curtain whose bool begins false does
    /// nothing until the bool first turns true.
    /// </summary>
    bool open;

    void Update()
    {
        // The bool is polled every frame, and the Animator is looked up again on each call.
        var now = GetComponent<Animator>().GetBool("Open");
        // Only a change acts; further frames with the same value return here.
        if (now == open) return;
        open = now;
        Debug.Log(name + (open ? " opens" : " closes"));
        var sound = GetComponent<CurtainSoundPlayer>();
        // The right curtain has no CurtainSoundPlayer, so it only logs.
        if (sound == null) return;
        if (open) sound.PlayOpenSound();
        else sound.PlayCloseSound();
    }
}
