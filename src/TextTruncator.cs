/*
 * A Text that passes its overflow into another box and can type itself out. Text beyond the
 * characters this box shows is copied into nextBox. A source box clears its text on Awake and adds
 * it back one word at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class TextTruncator : Text
{
    public Text nextBox;
    public bool isSource;
    public Action onRedraw;

    public void Fill()
    {
        if (nextBox != null)
        {
            // characterCountVisible is how many characters fit in this box, so the rest of the
            // string moves on. A TextTruncator in nextBox then passes its own overflow further
            // down the chain.
            nextBox.text = text.Substring(cachedTextGenerator.characterCountVisible);
            nextBox.SetAllDirty();
            if (nextBox.GetType() == typeof(TextTruncator))
            {
                (nextBox as TextTruncator).Fill();
            }
        }
    }
    protected override void Awake()
    {
        if (isSource)
        {
            StartCoroutine(WriteText());
        }
    }
    IEnumerator WriteText()
    {
        string fullText = text;
        text = string.Empty;
        var enumerator = fullText.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var c = enumerator.Current;
            var word = c.ToString();
            // Reading a word also consumes the space after it, and that space is added back
            // together with the word. Repeated spaces become pieces of their own.
            while (enumerator.MoveNext() && enumerator.Current != ' ')
            {
                word += enumerator.Current;
            }
            text += word + ' ';
            // Each word is followed by a random pause of 7 to 22 milliseconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.007f, 0.022f));
        }
    }
    void Update()
    {
        if (onRedraw != null)
        {
            onRedraw();
            onRedraw = null;
        }
    }
    public override void Rebuild(CanvasUpdate update)
    {
        base.Rebuild(update);
        // The overflow copy is deferred to this component's next Update, which runs it once and
        // then clears it.
        onRedraw = delegate ()
        {
            if (nextBox != null)
            {
                nextBox.text = text.Substring(cachedTextGenerator.characterCountVisible);
                nextBox.SetAllDirty();
            }
        };

    }
}
