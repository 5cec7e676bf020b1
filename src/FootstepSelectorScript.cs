/*
 * Marks a trigger volume as a floor surface through its tag. When a collider enters, the
 * CustomerSoundPlayer and PasspartoutSoundScript on the entering object or its children, if
 * present, have their current footstep arrays pointed at the arrays for that surface. The choice
 * persists after the object leaves, since only entry is handled, and an object with none of the
 * five tags changes nothing.
 */
using UnityEngine;

public class FootstepSelectorScript : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
	void OnTriggerEnter(Collider other)
	{
		// Either component may be absent; each is updated only when found.
		PasspartoutSoundScript PPS = other.gameObject.GetComponentInChildren<PasspartoutSoundScript>();
        CustomerSoundPlayer CSP = other.gameObject.GetComponentInChildren<CustomerSoundPlayer>();
        // A tag matches at most one branch, since an object carries one tag.
        if (this.CompareTag("Wood"))
        {
            
            if (CSP != null)
            {
                CSP.currentFootsteps = CSP.woodFootsteps ;
                CSP.currentQuietFootsteps = CSP.quietWoodFootsteps ;
                Debug.Log("Set customer footsteps to wood");
            }
            if (PPS != null)
            {
                PPS.currentFootsteps = PPS.woodFootsteps;
                Debug.Log("Set passpartout footsteps to wood");
            }
        }
        if (this.CompareTag("Stone"))
        {
            
            if (CSP != null)
            {
                CSP.currentFootsteps = CSP.stoneFootsteps;
                CSP.currentQuietFootsteps = CSP.quietStoneFootsteps;
            }
            if (PPS != null)
            {
                PPS.currentFootsteps = PPS.stoneFootsteps;
                
            }
        }
        if (gameObject.CompareTag("Carpet"))
        {
            if (CSP != null)
            {
                CSP.currentFootsteps = CSP.carpetFootsteps;
                CSP.currentQuietFootsteps = CSP.quietCarpetFootsteps;
            }
            if (PPS != null)
            {
                PPS.currentFootsteps = PPS.carpetFootsteps;
            }
        }
        if (gameObject.CompareTag("Gravel"))
        {
            if (CSP != null)
            {
                CSP.currentFootsteps = CSP.gravelFootsteps;
                CSP.currentQuietFootsteps = CSP.quietGravelFootsteps;
            }
            if (PPS != null)
            {
                PPS.currentFootsteps = PPS.gravelFootsteps;
            }
        }
        // QuietWood gives customers quiet wood clips for both normal and quiet steps, while
        // PasspartoutSoundScript gets the ordinary wood set.
        if (gameObject.CompareTag("QuietWood"))
        {
            if (CSP != null)
            {
                CSP.currentFootsteps = CSP.quietWoodFootsteps;
                CSP.currentQuietFootsteps = CSP.quietWoodFootsteps;
            }
            if (PPS != null)
            {
                PPS.currentFootsteps = PPS.woodFootsteps;
            }
        }
    }
}
