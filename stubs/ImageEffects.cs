// Stands in for the standard assets' camera effects: components that keep their settings; nothing
// is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Bloom : MonoBehaviour
	{
		public float bloomIntensity = 0.5f;
	}

	public class ColorCorrectionCurves : MonoBehaviour
	{
		public float saturation = 1f;
	}
}
