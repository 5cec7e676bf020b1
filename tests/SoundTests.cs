/*
 * Exercises audio and input behaviour by driving the running game through GameTest helpers: Do
 * sends scripted input and widget actions, Screen lists widget states, EngineHost advances game
 * time, and Restart, NewGame and WaitForScene move between runs and scenes. The first test checks
 * that volume sliders reach the audio mixer and persist through PlayerPrefs. The second checks
 * which clips and volumes each scene's sources use. The last two check how menu and act components
 * respond to input. The static helpers read mixer values, sample whether a source played, and
 * build a minimal painting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundTests : GameTest
{
    /// <summary>
    /// GetFloat's success result is discarded, so only the out value is returned.
    /// </summary>
    static float Mixer(string name) { Prefabs.Mixer.GetFloat(name, out var v); return v; }

    // Runs seconds of game time a quarter second at a time; true if the source played at some point.
    static bool Played(AudioSource source, float seconds)
    {
        // The flag accumulates across steps, so a source that stops before the end still counts.
        bool played = false;
        // isPlaying is sampled only after each quarter-second step, so a clip that starts and
        // stops inside one step goes unseen; for 6 seconds this takes 24 samples.
        for (float t = 0; t < seconds; t += 0.25f) { EngineHost.Run(0.25f); played |= source.isPlaying; }
        return played;
    }

    /// <summary>
    /// The empty mesh and 1x1 texture are enough for a valid, priced painting that can hang on a
    /// wall.
    /// </summary>
    static Painting BlankPainting() =>
        Painting.Create(new Mesh(), new Texture2D(1, 1), new PaintingScore { name = "P", valid = true, basePrice = 10 });

    [Fact]
    public void VolumeSlidersSetTheMixerAreKeptAndTheLowestStepMutes()
    {
        Do("click SettingsButton");
        var screen = Screen();
        // Screen reports each slider as name, current value and range, so these are the default
        // values before any change.
        Assert.Contains("slider MusicVolume -10 (-35..0)", screen);
        Assert.Contains("slider MasterVolume 0 (-35..0)", screen);
        Do("slider MusicVolume -20", "slider MasterVolume -34");
        Assert.Equal(-20f, Mixer("MusicVolume"));
        // The MasterVolume slider drives the mixer parameter named SoundVolume, not one matching
        // its own name.
        Assert.Equal(-34f, Mixer("SoundVolume"));
        Do("slider MasterVolume -35");
        // The slider's lowest step maps to -80 in the mixer instead of -35, which mutes the sound.
        Assert.Equal(-80f, Mixer("SoundVolume"));
        // The stored preference keeps the slider value of -35, not the -80 that reached the mixer.
        Assert.Equal(-35f, PlayerPrefs.GetFloat("SoundVolume"));

        // Kept across runs: the next start sets the mixer and shows the kept values.
        Restart();
        Assert.Equal(-20f, Mixer("MusicVolume"));
        Assert.Equal(-80f, Mixer("SoundVolume"));
        Do("click SettingsButton", "slider MusicVolume -35");
        // The same lowest-step rule applies to music.
        Assert.Equal(-80f, Mixer("MusicVolume"));
        Assert.Contains("slider MasterVolume -35 (-35..0)", Screen());
    }

    [Fact]
    public void CrowdCurtainsAmbienceAndCustomersPlayOnTheirSources()
    {
        var crowd = AudienceController.instance.audienceLoopSource;
        var curtain = Find<CurtainSoundPlayer>();
        Assert.True(crowd.isPlaying);
        Assert.Equal(0.8f, crowd.volume, 3);
        Assert.Same(curtain.OpenCurtain, curtain.CurtainAudioSource.clip);
        EngineHost.Run(7);
        // After 7 seconds, the crowd loop has dropped from 0.8 to 0.3.
        Assert.Equal(0.3f, crowd.volume, 3);

        Do("click StartButton");
        EngineHost.Run(2);
        // Starting swaps the curtain source to the closing clip within two seconds.
        Assert.Same(curtain.CloseCurtain, curtain.CurtainAudioSource.clip);
        Assert.True(curtain.CurtainAudioSource.isPlaying);
        WaitForScene("Act1.1");
        // Entering the first act silences the crowd loop and logs why.
        Assert.Equal(0f, crowd.volume);
        Assert.Contains("AudienceController: Telling audience to be quiet", log.ToString());
        var street = Find<AmbienceGenerator>().transform.Find("Loop").GetComponent<AudioSource>();
        Assert.True(street.isPlaying && street.loop);
        Assert.InRange(street.volume, 0.05f, 0.6f);
        var room = Find<AmbienceManager>();
        Assert.True(room.AmbienceLoop1.isPlaying && room.AmbienceLoop2.isPlaying);
        Assert.Equal(0.5f, room.AmbienceLoop1.volume);
        // Of the two room loops, only the first is audible at the start.
        Assert.Equal(0f, room.AmbienceLoop2.volume);

        // The first painting on the wall brings a customer in from the street.
        Find<InteractablePainting>().container.PutPainting(BlankPainting());
        EngineHost.Run(1);
        var customer = Find<CustomerSoundPlayer>();
        // The customer starts on stone outside; reaching the floor inside switches both the normal
        // and quiet footsteps to wood.
        Assert.Same(customer.stoneFootsteps, customer.currentFootsteps);
        Assert.True(Played(customer.customerFootstepSource, 6));
        Assert.Same(customer.woodFootsteps, customer.currentFootsteps);
        Assert.Same(customer.quietWoodFootsteps, customer.currentQuietFootsteps);
        Assert.True(Played(customer.customerVoiceSource, 30));
    }

    [Fact]
    public void WalkingOntoAFloorTriggerSwitchesThePlayersFootstepsToItsSurface()
    {
        NewGame();
        var steps = Find<PasspartoutSoundScript>();
        Assert.Same(steps.woodFootsteps, steps.currentFootsteps);
        // The click at these coordinates walks the player onto a carpet floor trigger, and the
        // click at 690 260 walks them back onto wood.
        Do("mouse 1180 440", "down Fire1", "up Fire1");
        Assert.True(Played(steps.GetComponent<AudioSource>(), 4));
        Assert.Same(steps.carpetFootsteps, steps.currentFootsteps);
        Do("mouse 690 260", "down Fire1", "up Fire1");
        EngineHost.Run(4);
        Assert.Same(steps.woodFootsteps, steps.currentFootsteps);
    }

    [Fact]
    public void MenuPartsAnswerTheirInput()
    {
        Do("click WebsiteButton");
        Assert.Contains("OpenURL http://www.studio.example/greenlight", log.ToString());

        // A bid's bar shows the share of its time left: 1 - 3 / (10 - 2 * 0.5) after 3 of 10 seconds.
        var bid = UISystem.instance.speechManager.CreateTimedBid("Bid", "", null, null, 10, 50, b => true);
        // The bid's timer only counts down once its sequence coroutine is running.
        bid.StartCoroutine(bid.PlaySequence(null));
        var bar = bid.GetComponentInChildren<ProgressBar>();
        EngineHost.Run(3);
        Assert.Equal(2 / 3f, bar.delta, 1);
        // The filled child's width is 300 times the fraction left, about 200 here.
        Assert.Equal(300 * bar.delta, bar.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 2);

        // A review too long for its box goes on in the second box.
        var words = string.Join(" ", Enumerable.Repeat("word", 250));
        UISystem.instance.PushPanelState(UISystem.Panel.WIN);
        UISystem.instance.GetPanel<WinUI>(UISystem.Panel.WIN, true).DisplaySingleOption(new WinUIConfiguration { title = "T", content = words },
            new WinUI.ButtonSettings { requirements = () => true, onClick = () => { }, text = "Go" });
        EngineHost.Run(0.1f);
        var overflow = GameObject.Find("ReviewOverflow").GetComponent<Text>().text;
        // The overflow box must hold something, at least 100 characters fewer than the full text,
        // and it must be the text's tail.
        Assert.InRange(overflow.Length, 1, words.Length - 100);
        Assert.EndsWith(overflow, words);

        // Submit presses the lose screen's Exit.
        SceneTransitioner.LoadScene("ActLoseBroke");
        // The lose screen gets 30 seconds before Submit is sent.
        EngineHost.Run(30);
        Do("down Submit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ActPartsAnswerTheirInput()
    {
        NewGame();
        var door = Find<OpenDelay>();
        var block = door.GetComponentInChildren<NavMeshObstacle>();
        Assert.True(block.enabled);
        Assert.True(Played(door.doorSound, 4));
        // The door's navmesh obstacle is disabled once its sound has played.
        Assert.False(block.enabled);

        var lamp = Find<LightPropertyAnimator>().GetComponent<Light>();
        // This samples 90 frames at 60 per second, which is 1.5 seconds of light intensity.
        var seen = Enumerable.Range(0, 90).Select(i => { EngineHost.Step(1 / 60f); return lamp.intensity; }).ToList();
        Assert.Equal(1.2f, seen.Max(), 2);
        Assert.Equal(0.9f, seen.Min(), 2);

        // Right Ctrl picks a clip on the keypad and moves the rig; Left Ctrl plays it through the trailer camera.
        var trailer = Find<TrailerCamera>();
        var anim = trailer.GetComponentInChildren<Animator>();
        // While Right Ctrl is held, Keypad3 chooses clip 3 and D moves the rig about two units
        // along x in one second; scene transitions stay disabled meanwhile.
        Do("down RightControl", "down Keypad3", "up Keypad3", "down D");
        EngineHost.Run(1);
        Assert.False(MonoSingleton<SceneTransitioner>.Instance.enabled);
        Assert.True(trailer.positionIndicator.activeSelf);
        Assert.InRange(trailer.transform.position.x, 1.9f, 2.2f);
        Do("up D", "up RightControl", "down LeftControl");
        Assert.Equal(3, anim.GetInteger("Clip"));
        Assert.True(MonoSingleton<SceneTransitioner>.Instance.enabled && anim.GetBool("Playing") && trailer.GetComponentInChildren<Camera>().enabled);
        Do("up LeftControl");
        Assert.False(anim.GetBool("Playing") || trailer.GetComponentInChildren<Camera>().enabled);

        // At the easel: a click on the size slider jumps it there (three quarters up its rect gives three quarters of its range),
        // a colour sounds, and the unlocked spray can is marked until it is chosen.
        Do("mouse 390 310", "down Fire1", "up Fire1");
        EngineHost.Run(5);
        Do("mouse 1000 475", "down Fire1", "up Fire1", "click ColorRed");
        // Three quarters of the 3..40 range is 3 + 0.75 * 37 = 30.75, which the slider shows as
        // 31.
        Assert.Contains("slider BrushSize 31 (3..40)", Screen());
        var colour = Find<ChangeColorSound>();
        Assert.True(colour.CCAudioSource.isPlaying);
        Assert.Contains(colour.CCAudioSource.clip, colour.CCSounds);
        var mark = GameObject.Find("SprayBrushToggle").transform.Find("Highlight").gameObject;
        // Adding this much fame to the Mats faction unlocks the spray brush, which makes its
        // highlight appear.
        Player.Instance.AddFame(AICustomerPersona.Faction.Mats, 0.5f);
        Assert.True(mark.activeSelf);
        Do("toggle SprayBrushToggle");
        Assert.False(mark.activeSelf);
    }
}
