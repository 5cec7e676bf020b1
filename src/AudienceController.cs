/*
 * Drives the audience loop's volume through a few fades and exposes the component through the
 * static instance. Start fades the loop in to audienceStartVolume and, once the MenuIntro clip's
 * length has passed, lowers it to audienceMusicVolume unless the audience was quieted in the
 * meantime. FadeOut plays the end clip and fades to silence, FadeIn restarts the full fade-in, and
 * QuietFadeIn brings the loop back only to the music level. The coroutines share the fadingOut and
 * AudienceQuiet flags, so a fade-out ends a running fade-in and the end clip is not replayed while
 * the audience is already quiet.
 */
using System.Collections;
using UnityEngine;

public class AudienceController : MonoBehaviour
{
    public AudioSource audienceLoopSource;
    public AudioSource audienceEndSource;
    public static AudienceController instance { get; private set; }
    public AudioClip MenuIntro;
    private bool fadingOut;
    private bool AudienceQuiet;

    public float audienceStartVolume;
    public float audienceMusicVolume;
    public float fadeSpeed;

    void Awake()
    {
        // Each Awake overwrites instance, so with several controllers it refers to the last one
        // woken.
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // The volume is set to 0 before Play, so the loop starts inaudible and the fade-in brings
        // it up.
        this.audienceLoopSource.volume = 0.0f;
        this.audienceLoopSource.Play();
        this.FadeIn();
        this.StartCoroutine(MusicAdaption());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator MusicAdaption()
    {
        yield return new WaitForSeconds(MenuIntro.length);
        if (!this.AudienceQuiet)
        {
            Debug.Log("AudienceController: Adapting audience after music");
            // Only lowers the volume; if it is already at or below audienceMusicVolume, nothing
            // changes.
            while (this.audienceLoopSource.volume > this.audienceMusicVolume)
            {
                this.audienceLoopSource.volume = Mathf.MoveTowards(this.audienceLoopSource.volume, audienceMusicVolume, fadeSpeed * Time.deltaTime);
                yield return null;
            }
        }
    }
    IEnumerator _FadeIn()
    {
        // A later _FadeOut sets fadingOut to true, which ends this fade-in early.
        this.fadingOut = false;
        this.AudienceQuiet = false;
        while (this.audienceLoopSource.volume < this.audienceStartVolume && !this.fadingOut){
            this.audienceLoopSource.volume = Mathf.MoveTowards(this.audienceLoopSource.volume, this.audienceStartVolume, fadeSpeed * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator _FadeOut()
    {
        // Skipping the end clip when already quiet keeps a repeated FadeOut from replaying it.
        if (!this.AudienceQuiet)
        {
            Debug.Log("AudienceController: Telling audience to be quiet");
            this.audienceEndSource.Play();
        }
        this.fadingOut = true;
        while(this.audienceLoopSource.volume > 0.0f)
        {
            this.audienceLoopSource.volume = Mathf.MoveTowards(this.audienceLoopSource.volume, 0, fadeSpeed * Time.deltaTime);
            yield return null;
        }
        this.audienceLoopSource.volume = 0.0f;
        // AudienceQuiet turns true only after the volume reaches 0, so a FadeOut still in progress
        // counts as not quiet.
        this.AudienceQuiet = true;
    }

    IEnumerator _QuietFadeIn()
    {
        
        // Rises to audienceMusicVolume, not audienceStartVolume; with fadeSpeed 0.2 and a music
        // volume of 0.4, it takes 2 seconds from silence.
        while (this.audienceLoopSource.volume < this.audienceMusicVolume)
        {
            this.audienceLoopSource.volume = Mathf.MoveTowards(this.audienceLoopSource.volume, audienceMusicVolume, fadeSpeed * Time.deltaTime);
            yield return null;
        }
        this.AudienceQuiet = false;
    }

    public void FadeOut()
    {
        this.StartCoroutine(_FadeOut());
    }

    public void FadeIn()
    {
        this.StartCoroutine(_FadeIn());
    }

    public void QuietFadeIn()
    {
        this.StartCoroutine(_QuietFadeIn());
    }



}
