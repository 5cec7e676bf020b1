/*
 * Crossfades three ambience AudioSources so that one rises to AmbienceLoopVolume while the other
 * two fall away. Each PlayLoop coroutine owns one loop: on every frame it lowers the other two by
 * FadeSpeed per second and raises its own by the same amount, then snaps the volumes to exact
 * values once the fade is done. The LoopNRunning flags mark which fade is active, and each
 * coroutine clears its own flag when it finishes. Start silences all three and begins with loop 1.
 * No source is started or stopped here; only volumes change.
 */
using UnityEngine;
using System.Collections;

public class AmbienceManager : MonoBehaviour
{
    private int CustomerCount;
    private int RandomMatch1;
    private int RandomMatch2;
    public float IntervalCountdownSet;
    public float FadeSpeed;
    private float IntervalCountdown;
    private float MatchRange;
    public float AmbienceLoopVolume;
    public AudioSource AmbienceLoop1;
    public AudioSource AmbienceLoop2;
    public AudioSource AmbienceLoop3;
    public AudioSource AmbienceClip;
    public AudioClip[] RandomSound;
    private bool Loop1Running;
    private bool Loop2Running;
    private bool Loop3Running;

   


    // Use this for initialization
    void Start () {
        IntervalCountdown = IntervalCountdownSet;

        AmbienceLoop1.volume = 0.0f;
        AmbienceLoop2.volume = 0.0f;
        AmbienceLoop3.volume = 0.0f;

        Loop1Running = false;
        Loop2Running = false;
        Loop3Running = false;

        // The flag must be set before StartCoroutine, because the coroutine checks it in its first
        // loop test, which runs inside that call; with the flag false and the others already
        // silent, the coroutine would exit at once.
        Loop1Running = true;
        StartCoroutine(PlayLoop1());
	}

    // Update is called once per frame
    void Update() {
      

    }


    /// <summary>
    /// Keeps stepping while another loop is above 0.05 or, as long as Loop1Running holds, loop 1 is
    /// under its target. Steps are linear and unclamped: with FadeSpeed 0.5 and a target of 0.8,
    /// loop 1 takes about 1.6 seconds. If Loop1Running is cleared, the body stops changing volumes,
    /// but the loop still waits for the others to drop.
    /// </summary>
    IEnumerator PlayLoop1()
    {

        while (AmbienceLoop2.volume > 0.05 || AmbienceLoop3.volume > 0.05 || (AmbienceLoop1.volume < AmbienceLoopVolume && Loop1Running))
        {
            if (Loop1Running)
            {
                // The 0.05 floor stops the fade near silence; whatever level remains is zeroed
                // after the loop.
                if (AmbienceLoop2.volume > 0.05)
                {
                    AmbienceLoop2.volume = AmbienceLoop2.volume - FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop3.volume > 0.05)
                {
                    AmbienceLoop3.volume = AmbienceLoop3.volume - FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop1.volume < AmbienceLoopVolume)
                {
                    AmbienceLoop1.volume = AmbienceLoop1.volume + FadeSpeed * Time.deltaTime;
                }
            }

            yield return null;
        }

        // Snapping here removes any overshoot past the target and any leftover under 0.05, but
        // only if this fade was still the active one.
        if (Loop1Running)
        {
            AmbienceLoop3.volume = 0.0f;
            AmbienceLoop2.volume = 0.0f;
            AmbienceLoop1.volume = AmbienceLoopVolume;
        }
        Loop1Running = false;
        Debug.Log("AmbienceManager: Loop 1 finished fading");
    }

    /// <summary>
    /// Same pattern as PlayLoop1, with loop 2 rising and loops 1 and 3 falling.
    /// </summary>
    IEnumerator PlayLoop2()
    {

        while (AmbienceLoop1.volume > 0.05 || AmbienceLoop3.volume > 0.05 || (AmbienceLoop2.volume < AmbienceLoopVolume && Loop2Running))
        {
            if (Loop2Running)
            {
                if (AmbienceLoop1.volume > 0.05)
                {
                    AmbienceLoop1.volume = AmbienceLoop1.volume - FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop3.volume > 0.05)
                {
                    AmbienceLoop3.volume = AmbienceLoop3.volume - FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop2.volume < AmbienceLoopVolume)
                {
                    AmbienceLoop2.volume = AmbienceLoop2.volume + FadeSpeed * Time.deltaTime;
                }
                Debug.Log("Playloop2 running");
            }

            yield return null;
        }

        if (Loop2Running)
        {
            AmbienceLoop3.volume = 0.0f;
            AmbienceLoop1.volume = 0.0f;
            AmbienceLoop2.volume = AmbienceLoopVolume;
        }
        Loop2Running = false;
        Debug.Log("PlayLoop2 finished");
    }

    /// <summary>
    /// Same pattern, with loop 3 rising and loops 1 and 2 falling.
    /// </summary>
    IEnumerator PlayLoop3()
    {

        while (AmbienceLoop1.volume > 0.05 || AmbienceLoop2.volume > 0.05 || (AmbienceLoop3.volume < AmbienceLoopVolume && Loop3Running))
        {
            if (Loop3Running)
            {
                if (AmbienceLoop1.volume > 0.05)
                {
                    AmbienceLoop1.volume = AmbienceLoop1.volume - FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop2.volume > 0.05)
                {
                    AmbienceLoop2.volume = AmbienceLoop2.volume - FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop3.volume < AmbienceLoopVolume)
                {
                    AmbienceLoop3.volume = AmbienceLoop3.volume + FadeSpeed * Time.deltaTime;
                }
                Debug.Log("Playloop3 running");
            }

            yield return null;
        }
        if (Loop3Running)
        {
            AmbienceLoop2.volume = 0.0f;
            AmbienceLoop1.volume = 0.0f;
            AmbienceLoop3.volume = AmbienceLoopVolume;
        }
        Loop3Running = false;
        Debug.Log("PlayLoop3 finished");


    }

}
