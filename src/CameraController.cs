using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The act's camera. PanTowards moves it over time to a view point (the easel, a painting),
/// ResetCam brings it back to where it was before the pan, FullReset back to where the scene began.
/// WinProgressionTracker drives the Bloom and ColorCorrectionCurves beside it.
/// </summary>
[RequireComponent(typeof(Bloom), typeof(ColorCorrectionCurves))]
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// BlendFromToOnly turns straight from the start rotation to the target's. BlendWithPath first
    /// turns to look along the way travelled, then settles on the target's rotation.
    /// </summary>
    public enum RotationBlendMode { BlendFromToOnly, BlendWithPath }

    public static CameraController main { get; private set; }

    [SerializeField]
    private float fullResetDuration = 1.0f;

    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 homePosition;
    private Quaternion homeRotation;
    private bool panned;
    private Coroutine move;

    void Awake()
    {
        main = this;
        startPosition = homePosition = transform.position;
        startRotation = homeRotation = transform.rotation;
    }

    public void PanTowards(Transform target, RotationBlendMode blendMode, float duration)
    {
        // A second pan before a reset keeps the first pose to come back to.
        if (!panned)
        {
            homePosition = transform.position;
            homeRotation = transform.rotation;
            panned = true;
        }
        MoveTo(target.position, target.rotation, blendMode, duration);
    }

    public void ResetCam(float duration)
    {
        panned = false;
        MoveTo(homePosition, homeRotation, RotationBlendMode.BlendFromToOnly, duration);
    }

    /// <summary>
    /// Leaving the scene: time runs at slowMo (SceneTransitioner sets it back to 1 once the next
    /// scene is in) while the camera goes back to its start pose.
    /// </summary>
    public void FullReset(float slowMo)
    {
        Time.timeScale = slowMo;
        panned = false;
        MoveTo(startPosition, startRotation, RotationBlendMode.BlendFromToOnly, fullResetDuration);
    }

    void MoveTo(Vector3 position, Quaternion rotation, RotationBlendMode blendMode, float duration)
    {
        if (move != null)
            StopCoroutine(move);
        move = StartCoroutine(Move(position, rotation, blendMode, duration));
    }

    IEnumerator Move(Vector3 toPosition, Quaternion toRotation, RotationBlendMode blendMode, float duration)
    {
        Vector3 fromPosition = transform.position;
        Quaternion fromRotation = transform.rotation;
        Vector3 travel = toPosition - fromPosition;
        Quaternion pathRotation = travel.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(travel) : toRotation;

        for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
        {
            // Eases in and out.
            float s = t * t * (3f - 2f * t);
            transform.position = Vector3.Lerp(fromPosition, toPosition, s);
            transform.rotation = blendMode == RotationBlendMode.BlendWithPath
                ? Blend(Blend(fromRotation, pathRotation, s), Blend(pathRotation, toRotation, s), s)
                : Blend(fromRotation, toRotation, s);
            yield return null;
        }
        transform.position = toPosition;
        transform.rotation = toRotation;
        move = null;
    }

    static Quaternion Blend(Quaternion from, Quaternion to, float s)
    {
        return Quaternion.RotateTowards(from, to, Quaternion.Angle(from, to) * s);
    }
}
