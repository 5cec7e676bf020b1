/*
 * After delayAmt seconds, sets the Animator's "Trigger" parameter to open a door. The child
 * NavMeshObstacle blocks paths until OnDoorOpen disables it, and PlayDoorSound plays the assigned
 * audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenDelay : MonoBehaviour
{
    public float delayAmt = 5.0f;
    private Animator animator;
    private NavMeshObstacle block;
    public AudioSource doorSound;
    private Animation animn;

    // Use this for initialization
    void Start()
    {
        animator = this.GetComponent<Animator>();
        block = GetComponentInChildren <NavMeshObstacle>();
        // The obstacle is enabled at start so agents route around the closed door.
        block.enabled = true;

        StartCoroutine(delayWow());
    }

    IEnumerator delayWow()
    {
        yield return new WaitForSeconds(delayAmt);
        animator.SetTrigger("Trigger");
        print("Open!");
        yield return new WaitForEndOfFrame();
        // Logs the current state length one frame after triggering.
        print(animator.GetCurrentAnimatorStateInfo(0).length);
        print("Done with animation!");
    }

    void OnDoorOpen()
    {
        block.enabled = false;
    }

    void Update()
    {

    }

    public void PlayDoorSound()
    {
        doorSound.Play();
    }
}
