using UnityEngine;

/// <summary>
/// Sends the named message up the hierarchy whenever Submit is pressed, whether or not this object
/// has focus.
/// </summary>
public class OnEnterEvent : MonoBehaviour
{
    public string SendMessegeUpwards = "OnEvent";
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Submit"))
        {
            SendMessageUpwards(SendMessegeUpwards);
        }
    }
}
