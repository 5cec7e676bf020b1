/*
 * Handles the in-game menu buttons, which resume play, return to the main menu or quit once any
 * save has finished. After quitting starts, isQuitting turns every other button into a no-op.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMenuUI : MonoBehaviour {
    private bool isQuitting = false;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// PlayerPrefs are written to disk whenever the menu is disabled.
    /// </summary>
    private void OnDisable() {
        PlayerPrefs.Save();
    }

    private void OnExitButtonPressed() {
        if (isQuitting) {
            return;
        }

        isQuitting = true;
        StartCoroutine(SafeQuit());
    }

    /// <summary>
    /// Checks every frame until Player.Instance.IsSaving is false, so quitting waits for a save in
    /// progress.
    /// </summary>
    private IEnumerator SafeQuit() {
        yield return new WaitWhile(() => Player.Instance.IsSaving);

        Application.Quit();
    }

    private void OnCloseButtonPressed() {
        if (isQuitting) {
            return;
        }

        ActManager.inst.Unpause();
    }

    private void OnMainMenuButtonPressed() {
        if (isQuitting) {
            return;
        }

        if (ActManager.inst != null) {
            ActManager.inst.Unpause();
        }

        SceneTransitioner.LoadScene("main", .35f);
    }

    private void OnClickOutsideUI() {
        if (isQuitting) {
            return;
        }

        ActManager.inst.Unpause();
    }
}
