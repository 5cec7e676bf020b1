using UnityEngine;

/// <summary>
/// The player's footsteps: while the player's NavMeshAgent moves, a step from currentFootsteps is
/// played every stepInterval seconds. FootstepSelectorScript points currentFootsteps at the surface
/// array of the floor trigger last entered.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PasspartoutSoundScript : MonoBehaviour {

    public AudioClip[] woodFootsteps;
    public AudioClip[] gravelFootsteps;
    public AudioClip[] stoneFootsteps;
    public AudioClip[] carpetFootsteps;

    public AudioClip[] currentFootsteps;

    [SerializeField]
    private float stepInterval = 0.45f;

    private AudioSource footstepSource;
    private NavMeshAgent agent;
    private float untilNextStep;

    void Start () {
        footstepSource = GetComponent<AudioSource>();
        agent = GetComponentInParent<NavMeshAgent>();
    }

    void Update () {
        // The first step sounds as soon as the agent starts moving.
        if (agent == null || agent.velocity.sqrMagnitude < 0.01f)
        {
            untilNextStep = 0f;
            return;
        }
        untilNextStep -= Time.deltaTime;
        if (untilNextStep <= 0f)
        {
            PlayFootstepSound();
            untilNextStep = stepInterval;
        }
    }

    public void PlayFootstepSound()
    {
        // Pitch varies by up to 5% each way per step, as for the customers.
        footstepSource.pitch = Random.Range(0.95f, 1.05f);
        if (currentFootsteps != null && currentFootsteps.Length > 0)
        {
            footstepSource.PlayOneShot(currentFootsteps[Random.Range(0, currentFootsteps.Length)]);
        }
    }
}
