/*
 * Keyboard-driven camera control. Holding left Control enables the child camera and plays its
 * animator, and releasing it resets the animator to the starter state. Holding right Control shows
 * a position marker, lets the horizontal and vertical axes move the rig and lets number-pad keys
 * choose an animation clip, with the scene transitioner switched off. Releasing right Control
 * re-enables the transitioner and applies the chosen clip.
 */
using UnityEngine;

public class TrailerCamera : MonoBehaviour {

    Animator anmtr;
    public GameObject positionIndicator;

    int saveChoice = 0;

	// Use this for initialization
	void Start () {
        anmtr = transform.FindChild("Camera").gameObject.GetComponent<Animator>();
        anmtr.Play("starter");
        anmtr.SetInteger("Clip", 0);
        // Starts with the child camera off. It is on only while left Control is held.
        CoolCamDisable();
        positionIndicator.SetActive(false);
    }

    void CoolCamEnable()
    {
        transform.GetChild(0).gameObject.GetComponent<Camera>().enabled = true;
    }
    void CoolCamDisable()
    {
        transform.GetChild(0).gameObject.GetComponent<Camera>().enabled = false;
    }

	// Update is called once per frame
	void Update () {

	    if(Input.GetKey(KeyCode.LeftControl))
        {
            anmtr.SetBool("Playing", true);
            CoolCamEnable();
        }
        else
        {
            CoolCamDisable();
        }

        if(Input.GetKey(KeyCode.RightControl))
        {
            setClip();
            adjustPosition();
        }

        if(Input.GetKeyUp(KeyCode.LeftControl))
        {
            anmtr.SetBool("Playing", false);
            // Resetting to the starter state on release means each new hold replays the animation
            // from its beginning.
            anmtr.Play("starter");
        }
        if(Input.GetKeyUp(KeyCode.RightControl))
        {
            MonoSingleton<SceneTransitioner>.Instance.enabled = true;
            // The chosen clip is applied on release. Pad 8 and 9 are also applied at once in
            // setClip.
            anmtr.SetInteger("Clip", saveChoice);
            positionIndicator.SetActive(false);
        }
	}
    void adjustPosition()
    {
        positionIndicator.SetActive(true);
        print(Input.GetAxisRaw("Horizontal"));
        // Moves on the horizontal plane at up to 2 units per second per axis. For example, holding
        // the horizontal axis fully for half a second moves 1 unit along x.
        transform.position = transform.position + new Vector3(Input.GetAxisRaw("Horizontal") * 2 * Time.deltaTime, 0, Input.GetAxisRaw("Vertical") * 2 * Time.deltaTime);
    }
    void setClip()
    {
        // Runs every frame right Control is held, and the key-up branch in Update turns the
        // transitioner back on.
        MonoSingleton<SceneTransitioner>.Instance.enabled = false;
        // Key-down checks fire once per press. If several pad keys go down in the same frame, the
        // highest one wins.
        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            saveChoice = 0;
        }
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            saveChoice = 1;
        }
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            saveChoice = 2;
        }
        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            saveChoice = 3;
        }
        if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            saveChoice = 4;
        }
        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            saveChoice = 5;
        }
        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            saveChoice = 6;
        }
        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            saveChoice = 7;
        }
        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            anmtr.SetInteger("Clip", 8);
            saveChoice = 8;
        }
        if (Input.GetKeyDown(KeyCode.Keypad9))
        {
            anmtr.SetInteger("Clip", 9);
            saveChoice = 9;
        }
    }
}
