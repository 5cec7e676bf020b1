using UnityEngine;

public class ChangeColorSound : MonoBehaviour
{
    public AudioSource CCAudioSource;
    public AudioClip[] CCSounds;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Random clip with pitch varied up to 10% each way. CCSounds must not be empty.
    /// </summary>
    public void PlayCCSound() {
        CCAudioSource.clip = CCSounds[Random.Range(0, CCSounds.Length)];
        CCAudioSource.pitch = Random.Range(.9f, 1.1f);
        CCAudioSource.Play();
    }
}
