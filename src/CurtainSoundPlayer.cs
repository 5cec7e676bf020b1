/*
 * Plays an open or close clip on a shared curtain AudioSource; each call replaces the source's
 * clip, so a new sound cuts off the previous one.
 */
using UnityEngine;

public class CurtainSoundPlayer : MonoBehaviour {
    public AudioSource CurtainAudioSource;
    public AudioClip OpenCurtain;
    public AudioClip CloseCurtain;
    public void PlayOpenSound() 
    {
        // A zero-length clip is skipped.
        if (OpenCurtain.length > 0)
        {
            CurtainAudioSource.clip = OpenCurtain;
            CurtainAudioSource.Play();
        }
    }


    public void PlayCloseSound()
    {

        if (CloseCurtain.length > 0)
        {
            CurtainAudioSource.clip = CloseCurtain;
            CurtainAudioSource.Play();
        }
    }
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
