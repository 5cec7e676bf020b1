/*
 * Animates a light from a curve. Each frame the curve's value, scaled by separate multipliers, is
 * added to the light's starting intensity and range, and, divided by 100, to its starting height.
 * Start records the base values that all offsets are measured from.
 */
using UnityEngine;

public class LightPropertyAnimator : MonoBehaviour {

    public AnimationCurve intensity;
    public float positionMult = 1f;
    public float intensityMult = 1f;
    public float rangeMult = 1f;

    private Light li;

    private float origIntens,origRange;
    private Vector3 pos;
    private Vector3 origPos;

	// Use this for initialization
	void Start () {
        li = gameObject.GetComponent<Light>();
        origPos = gameObject.transform.position;
        pos = origPos;
        origIntens = li.intensity;
        origRange = li.range;
    }
	
	// Update is called once per frame
	void Update () {
        // The curve is sampled by frame number, not time, so the animation's pace follows the
        // frame rate. For example, frame 120 reads the curve at 120.
        float perc = intensity.Evaluate(Time.frameCount);
        li.intensity = origIntens + (perc * intensityMult);
        li.range = origRange + (perc * rangeMult);

        gameObject.transform.position = pos;
        pos.y = origPos.y + perc / 100 * positionMult;
    }
}
