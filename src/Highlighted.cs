/*
 * Shows a highlight image over a Toggle until the toggle's value next changes, then hides the
 * image and removes its own listener.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class Highlighted : MonoBehaviour {
    [SerializeField]
    private Image highlightImage;

    // Use this for initialization
    void Start () {
        highlightImage.gameObject.SetActive(false);
    }

    public void Highlight() {
        highlightImage.gameObject.SetActive(true);
        GetComponent<Toggle>().onValueChanged.AddListener(RemoveHighlight);
    }

    public void UnHighlight() {
        // This guard makes sure the listener is removed only after a Highlight call has added it.
        if (highlightImage.gameObject.activeSelf) {
            GetComponent<Toggle>().onValueChanged.RemoveListener(RemoveHighlight);
            highlightImage.gameObject.SetActive(false);
        }
    }

    private void RemoveHighlight(bool b) {
        UnHighlight();
    }
}
