using UnityEngine;

/// <summary>
/// The scene's music: Start asks the MusicManager to play it (the critic sends "Start" again when it
/// leaves).
/// </summary>
public class MusicControl : MonoBehaviour
{
    [SerializeField]
    private AudioClip music;

    void Start()
    {
        MusicManager.instance.PlayMusic(music);
    }
}
