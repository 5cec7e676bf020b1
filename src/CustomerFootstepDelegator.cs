/*
 * Relays footstep and mumble requests from this object to the CustomerSoundPlayer on it or on an
 * ancestor, found once in Start.
 */
using UnityEngine;

public class CustomerFootstepDelegator : MonoBehaviour {

    CustomerSoundPlayer soundPlayer;


    
	void Start () {
        soundPlayer = GetComponentInParent<CustomerSoundPlayer>();
	}
	

    void PlayFootstepSound()
    {
        soundPlayer.PlayFootstepSound();
    }

    void PlayQuietFootstepSound()
    {
        soundPlayer.PlayQuietFootstepSound();
    }

    void PlayMumbleSound()
    {
        // Only about one call in five produces a mumble.
        if (Random.Range(0f, 1f) < 0.2f)
        {
            soundPlayer.PlayMumbleSound();
        }
    }
}
