using UnityEngine;
using UnityEngine.UI;

public class GraphicalTrip : MonoBehaviour {

    public Image whiteScreen;
    public Image whiteVignette;
    private bool active = false;
    Color screenColor;
    Color vignetteColor;
    public float duration;

    float totalTime = 0;

	// Use this for initialization
	void Start () {
        screenColor = whiteScreen.color;
        vignetteColor = whiteVignette.color;
        screenColor.a = 1;
        vignetteColor.a = 1;
        whiteScreen.color = screenColor;
        whiteVignette.color = vignetteColor;

        // The cross-fade alpha multiplies the colour's, so the colours are opaque and the fade
        // starts at zero: both overlays fade from invisible to full over 30 seconds.
        whiteScreen.canvasRenderer.SetAlpha(0);
        whiteVignette.canvasRenderer.SetAlpha(0);
        whiteScreen.CrossFadeAlpha(1, 30, false);
        whiteVignette.CrossFadeAlpha(1, 30, false);
    }
	
	// Update is called once per frame
	void Update () {
	    while(active && totalTime < duration)
        {
            totalTime += Time.deltaTime;
            // Adds 1/100 alpha per second to the cached colours only; they are not written back to
            // the images.
            screenColor.a = screenColor.a + Time.deltaTime * (1f / 100f);
            vignetteColor.a = vignetteColor.a + Time.deltaTime * (1f / 100f);
        }
    }
}
