using UnityEngine;

/// <summary>
/// Plays the music of the current scene (asked for by its MusicControl) on its AudioSource, looped.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    public static MusicManager instance { get; private set; }

    private AudioSource source;

    void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlayMusic(AudioClip clip)
    {
        // Asking again for the track already playing lets it play on.
        if (source.clip == clip && source.isPlaying)
            return;
        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    public void StopMusic()
    {
        source.Stop();
    }
}
