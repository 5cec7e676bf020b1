using UnityEngine;

/// <summary>
/// Game-over screen. Unlike the pause menu, Exit quits immediately without waiting for a save.
/// </summary>
public class LoseUI : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    private void OnExitButtonPressed() {
        Application.Quit();
    }

}
