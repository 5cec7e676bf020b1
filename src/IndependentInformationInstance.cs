using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IndependentInformationInstance : InformationInstance {
    // Use this for initialization
    void Start () {
        StartCoroutine(Sequence());
    }

    public UnityAction onComplete { get; set; }

    /// <summary>
    /// Runs onComplete, when set, after playback.
    /// </summary>
    private IEnumerator Sequence() {
        yield return StartCoroutine(PlaySequence(null));
        if (onComplete != null)
            onComplete();
    }
}
