/*
 * Builds a randomized background soundscape: one looping bed clip fades in on loopSource, while
 * three coroutines independently drop random one-shot clips onto clipSource1 to clipSource3 with
 * random volume, pitch and stereo pan. Start first turns the inspector settings into ranges that
 * all three coroutines share: size widens the volume range downward from effectMaxVolume, and
 * intensity shortens the delays between one-shots. The three one-shot coroutines run the same loop
 * but begin with different extra waits, so their first clips are staggered. LoopFadeOut is the
 * only public entry and fades the bed to silence at a fixed speed.
 */
using UnityEngine;
using System.Collections;

public class AmbienceGenerator : MonoBehaviour
{
	[SerializeField]
	private AudioSource loopSource;
	[SerializeField]
	private AudioSource clipSource1;
	[SerializeField]
	private AudioSource clipSource2;
	[SerializeField]
	private AudioSource clipSource3;
    [Tooltip("Constant ambience loop.")]
	[SerializeField]
	private AudioClip loop;
    [Tooltip("Clips to be played with random intervals based on intensity.")]
	[SerializeField]
	private AudioClip[] oneShots;

	[Range(1.0f, 100.0f)]
	[SerializeField]
	private int intensity = 1;

	/// <summary>
	/// Size spreads one-shot volumes downward: effectMinVolume drops by size percent of
	/// effectMaxVolume.
	/// </summary>
	[Range(1.0f, 100.0f)]
	[SerializeField]
	private int size = 1;

	[SerializeField]
	[Range(0.0f, 1.0f)]
	private float effectMaxVolume = 1.0f;
    /// <summary>
    /// Lower bound of the random one-shot volume, derived in Start; with effectMaxVolume 0.8 and
    /// size 25 it is 0.8 - 25 * 0.008 = 0.6, and size 100 lets a clip play silent at 0.
    /// </summary>
    private float effectMinVolume;

	[Range(0.0f, 1.0f)]
	[SerializeField]
	private float loopVolume = 1.0f;

    [Tooltip("Distance moved per second.")]
    [SerializeField]
    private float loopFadeSpeed = 0.1f;
    /// <summary>
    /// Delay bounds in seconds, set in Start as minTime = 100 - intensity and maxTime = 3 *
    /// minTime; intensity 40 gives 60 to 180 seconds, and intensity 100 gives zero for both, so
    /// clips follow one another back to back.
    /// </summary>
    private float minTime;
    private float maxTime;

    private void Start()
    {
        // Keeps every source fully 2D so the random panStereo set per clip is heard as chosen,
        // whatever the listener position.
        // A source left unassigned is skipped; the coroutines below handle it.
        if (loopSource != null) loopSource.spatialBlend = 0.0f;
        if (clipSource1 != null) clipSource1.spatialBlend = 0.0f;
        if (clipSource2 != null) clipSource2.spatialBlend = 0.0f;
        if (clipSource3 != null) clipSource3.spatialBlend = 0.0f;
        effectMinVolume= effectMaxVolume - (size * (effectMaxVolume/ 100.0f));
        minTime = 100.0f-intensity;
        maxTime = minTime * 3.0f;
        if (loopSource != null)
        {
            // The bed clip is assigned here and played by LoopFade; a centre pan keeps it balanced
            // while the one-shots move around it.
            loopSource.clip = loop;
            loopSource.panStereo = 0.0f;
        }
        // The ranges above must be set before these calls, since each coroutine runs up to its
        // first yield inside StartCoroutine and reads minTime and maxTime right away.
        StartCoroutine(LoopFade());
        StartCoroutine(PlayClip1(clipSource1, effectMinVolume, effectMaxVolume));
        StartCoroutine(PlayClip2(clipSource2, effectMinVolume, effectMaxVolume));
        StartCoroutine(PlayClip3(clipSource3, effectMinVolume, effectMaxVolume));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Starts the bed at volume 0 and raises it by loopFadeSpeed per second until it reaches
    /// loopVolume; a speed of 0.1 and a loopVolume of 1.0 give a 10 second fade-in. The source
    /// keeps looping after the coroutine ends.
    /// </summary>
    IEnumerator LoopFade()
    {
        if (this.loopSource != null && this.loopSource.clip != null)
        {
            loopSource.volume = 0.0f;
            loopSource.loop = true;
            loopSource.Play();
            // MoveTowards never passes loopVolume, so the loop ends exactly at the target rather
            // than overshooting it.
            while (loopSource.volume < loopVolume){
                loopSource.volume = Mathf.MoveTowards(loopSource.volume, loopVolume, loopFadeSpeed * Time.deltaTime);
                yield return null;
            }
        }
        else
        {
            Debug.Log("AmbienceGenerator: loopSource or loopSource.clip is not set");
            yield return null;

        }
    }
    /// <summary>
    /// Lowers the bed to 0 at a fixed 0.3 per second, so from full volume it takes about 3.3
    /// seconds; the source is not stopped and keeps looping silently.
    /// </summary>
    IEnumerator _LoopFadeOut()
    {
        float fadeOutSpeed = 0.3f;
        if (this.loopSource != null && this.loopSource.clip != null)
        {
            while (loopSource.volume > 0) {
                loopSource.volume = Mathf.MoveTowards(loopSource.volume, 0, fadeOutSpeed * Time.deltaTime);
                yield return null;
            }
        }
    }
    public void LoopFadeOut()
    {
        StartCoroutine(_LoopFadeOut());
    }

    /// <summary>
    /// Repeats forever: wait a random delay between minTime and maxTime, pick a random clip with
    /// random volume, a pitch from 0.9 to 1.1 and a random pan, play it, then wait the clip's
    /// length before drawing the next delay. Ends with a log once source is unassigned or oneShots
    /// is empty.
    /// </summary>
    IEnumerator PlayClip1(AudioSource source, float minVolume, float maxVolume)
    {
        while (source != null && oneShots.Length>0)
        {
            if (oneShots.Length > 0)
            {
                float time = Random.Range(minTime, maxTime);
                Debug.Log("AmbienceGenerator: Clip 1 playing next clip in " + time + " seconds.");
                yield return new WaitForSeconds(time);
                source.volume = Random.Range(minVolume, maxVolume);
                source.pitch = Random.Range(0.9f, 1.1f);
                source.panStereo = Random.Range(-1.0f, 1.0f);
                // The int overload of Random.Range excludes its upper bound, so the index stays
                // within 0..Length-1.
                source.clip = oneShots[Random.Range(0, oneShots.Length)];
                Debug.Log("AmbienceGenerator: Clip 1 Playing " + source.clip.name + " at volume " + source.volume.ToString("F2") + ".");
                source.Play();
            }
            // The gap between clip starts is therefore the random delay plus the previous clip's
            // length.
            yield return new WaitForSeconds(source.clip.length);
        }
        Debug.Log("AmbienceGenerator: Source for clip 1 could not be found.");
        yield return null;
    }
    IEnumerator PlayClip2(AudioSource source, float minVolume, float maxVolume)
    {
        // An extra first wait of 1.5 times a random delay offsets this source from clip 1; with
        // intensity 40 it lasts 90 to 270 seconds.
        yield return new WaitForSeconds(Random.Range(minTime, maxTime)*1.5f);
        while (source != null && oneShots.Length > 0)
        {
            if (oneShots.Length > 0)
            {
                float time = Random.Range(minTime, maxTime);
                Debug.Log("AmbienceGenerator: Clip 2 playing next clip in " + time + " seconds.");
                yield return new WaitForSeconds(time);
                source.volume = Random.Range(minVolume, maxVolume);
                source.pitch = Random.Range(0.9f, 1.1f);
                source.panStereo = Random.Range(-1.0f, 1.0f);
                source.clip = oneShots[Random.Range(0, oneShots.Length)];
                Debug.Log("AmbienceGenerator: Clip 2 Playing " + source.clip.name + " at volume " + source.volume.ToString("F2") + ".");
                source.Play();
            }
            yield return new WaitForSeconds(source.clip.length);
        }
        Debug.Log("AmbienceGenerator: Source for clip 2 could not be found.");
        yield return null;
    }
    IEnumerator PlayClip3(AudioSource source, float minVolume, float maxVolume)
    {
        // The longer first wait of 2.5 times a random delay puts this source after the other two;
        // with intensity 40 it lasts 150 to 450 seconds.
        yield return new WaitForSeconds(Random.Range(minTime, maxTime)*2.5f);
        while (source != null && oneShots.Length > 0)
        {
            if (oneShots.Length > 0)
            {
                float time = Random.Range(minTime, maxTime);
                Debug.Log("AmbienceGenerator: Clip 3 playing next clip in " + time + " seconds.");
                yield return new WaitForSeconds(time);
                source.volume = Random.Range(minVolume, maxVolume);
                source.pitch = Random.Range(0.9f, 1.1f);
                source.panStereo = Random.Range(-1.0f, 1.0f);
                source.clip = oneShots[Random.Range(0, oneShots.Length)];
                Debug.Log("AmbienceGenerator: Clip 3 Playing " + source.clip.name + " at volume " + source.volume.ToString("F2") + ".");
                source.Play();
            }
            yield return new WaitForSeconds(source.clip.length);
        }
        Debug.Log("AmbienceGenerator: Source for clip 3 could not be found.");
        yield return null;
    }

}
