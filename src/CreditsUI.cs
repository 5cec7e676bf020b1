using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end screen: a background that fades in, then the epilogue texts one after another, then
/// the credits, which stay on screen. The sequences are meant to be yielded.
/// </summary>
public class CreditsUI : MonoBehaviour
{
    [SerializeField]
    private Graphic background;

    [SerializeField]
    private Text epilogueText;

    [SerializeField]
    private Text creditsText;

    [SerializeField]
    private Color defaultBackgroundColor = Color.black;

    [SerializeField]
    private Color defaultTextColor = Color.white;

    [SerializeField]
    private float textFadeDuration = 1f;

    [SerializeField]
    private float creditsDuration = 10f;

    /// <summary>
    /// Hidden until an ending plays its parts, so the credits do not show over the first epilogue.
    /// </summary>
    private void Awake()
    {
        SetDefaults();
    }

    /// <summary>
    /// Everything hidden and back to its default colour, ready for the next ending.
    /// </summary>
    public void SetDefaults()
    {
        background.color = defaultBackgroundColor;
        epilogueText.color = defaultTextColor;
        epilogueText.text = string.Empty;
        background.CrossFadeAlpha(0f, 0f, true);
        epilogueText.CrossFadeAlpha(0f, 0f, true);
        creditsText.CrossFadeAlpha(0f, 0f, true);
    }

    public void FadeIn(float duration)
    {
        FadeIn(defaultBackgroundColor, duration);
    }

    public void FadeIn(Color color, float duration)
    {
        background.color = color;
        background.CrossFadeAlpha(0f, 0f, true);
        background.CrossFadeAlpha(1f, duration, false);
    }

    public IEnumerator PlayEpilogueSequence(EndScreenTextSequencePart[] parts)
    {
        return PlayEpilogueSequence(parts, defaultTextColor);
    }

    /// <summary>
    /// Each part waits its delay, fades in, stays for its duration and fades out before the next.
    /// </summary>
    public IEnumerator PlayEpilogueSequence(EndScreenTextSequencePart[] parts, Color color)
    {
        epilogueText.color = color;
        foreach (var part in parts)
        {
            yield return new WaitForSeconds(part.delay);
            epilogueText.text = part.text;
            epilogueText.CrossFadeAlpha(0f, 0f, true);
            epilogueText.CrossFadeAlpha(1f, textFadeDuration, false);
            yield return new WaitForSeconds(part.duration);
            epilogueText.CrossFadeAlpha(0f, textFadeDuration, false);
            yield return new WaitForSeconds(textFadeDuration);
        }
    }

    public IEnumerator PlayCreditsSequence()
    {
        creditsText.CrossFadeAlpha(0f, 0f, true);
        creditsText.CrossFadeAlpha(1f, textFadeDuration, false);
        yield return new WaitForSeconds(textFadeDuration + creditsDuration);
    }
}
