using UnityEngine;
using UnityEngine.UI;

public class GraphicalTrip : MonoBehaviour {

    public Image whiteScreen;
    public Image whiteVignette;
    private bool active = false;
    Color c;
    Color c2;
    public float duration;

    float totalTime = 0;

	// Use this for initialization
	void Start () {
        c = whiteScreen.color;
        c2 = whiteVignette.color;
        c.a = 0;
        c2.a = 0;
        whiteScreen.color = c;
        whiteVignette.color = c2;

        // Alpha was set to zero first so both overlays fade from invisible to full over 30
        // seconds.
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
            c.a = c.a + Time.deltaTime * (1f / 100f);
            c2.a = c2.a + Time.deltaTime * (1f / 100f);
        }
    }
}
