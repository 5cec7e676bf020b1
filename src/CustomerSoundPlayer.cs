/*
 * Plays a customer's voice reactions and footsteps, each chosen at random from an inspector array.
 * Footsteps come from currentFootsteps or currentQuietFootsteps, which FootstepSelectorScript
 * repoints to a surface's arrays, and use PlayOneShot with slight pitch variation so steps can
 * overlap. Voice clips go through one source and are muted in the four win scenes: ordinary
 * reactions are dropped while the voice is busy, while the buy sound interrupts whatever is
 * playing.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;


[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider))]
public class CustomerSoundPlayer : MonoBehaviour {

    public AudioSource customerVoiceSource;
    public AudioSource customerFootstepSource;

    public AudioClip[] woodFootsteps;
    public AudioClip[] gravelFootsteps;
    public AudioClip[] stoneFootsteps;
    public AudioClip[] carpetFootsteps;

    public AudioClip[] quietWoodFootsteps;
    public AudioClip[] quietGravelFootsteps;
    public AudioClip[] quietStoneFootsteps;
    public AudioClip[] quietCarpetFootsteps;

    public AudioClip[] currentFootsteps;
    public AudioClip[] currentQuietFootsteps;



    public AudioClip[] customerPositiveReactions;
    public AudioClip[] customerNegativeReactions;
    public AudioClip[] customerBuy;
    public AudioClip[] customerMumble;

    // Use this for initialization
    void Start () {
		// A CapsuleCollider is added on every Start, in addition to any collider already on the
		// object.
		gameObject.AddComponent<CapsuleCollider>();     
	}

    public void PlayPositiveSound()
    {
        PlayFromArray(customerPositiveReactions);
    }

    public void PlayNegativeSound()
    {
        PlayFromArray(customerNegativeReactions);
    }

    public void PlaycustomerBuySound()
    {
        InterruptPlayFromArray(customerBuy);
    }

    public void PlayMumbleSound()
    {
        PlayFromArray(customerMumble);
    }

    public void PlayFootstepSound()
    {
        // Pitch varies from 0.95 to 1.05 per step and is set even when the array is empty.
        customerFootstepSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
        if (currentFootsteps.Length > 0)
        {
            customerFootstepSource.PlayOneShot(currentFootsteps[UnityEngine.Random.Range(0, currentFootsteps.Length)]);
        }

    }

    public void PlayQuietFootstepSound()
    {
        customerFootstepSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
        if (currentQuietFootsteps.Length > 0)
        {
            customerFootstepSource.PlayOneShot(currentQuietFootsteps[UnityEngine.Random.Range(0, currentQuietFootsteps.Length)]);
        }

    }

    void PlayFromArray(AudioClip[] clips)
    {
        String curScene = SceneManager.GetActiveScene().name;

        // A reaction requested while the voice source is busy is dropped rather than queued.
        if (clips.Length > 0 && !customerVoiceSource.isPlaying)
        {
            // Scene names are compared exactly; in any other scene the clip plays.
            if (curScene!= "ActWin3.1" && curScene != "ActWin3.2" && curScene != "ActWin3.3" && curScene != "ActWin3.4")
            {
                customerVoiceSource.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
                customerVoiceSource.Play();
            }
            else
            {
                Debug.Log("CustomerSoundPlayer: Not playing customer sounds since we are in a win scene");
            }          
        }
    }

    void InterruptPlayFromArray(AudioClip[] clips) //used by customerBuySound
    {
        String curScene = SceneManager.GetActiveScene().name;

        if (clips.Length > 0)
        {
            if (curScene != "ActWin3.1" && curScene != "ActWin3.2" && curScene != "ActWin3.3" && curScene != "ActWin3.4")
            {
                // Stopping first makes sure the purchase sound is heard even over a reaction
                // already in progress.
                customerVoiceSource.Stop();
                customerVoiceSource.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
                customerVoiceSource.Play();
            }
            else
            {
                Debug.Log("CustomerSoundPlayer: Not playing customer sounds since are in a win scene" );
            }
        }

    }


}
