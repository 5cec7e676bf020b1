using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IndependentInformationInstance : InformationInstance {
    // Use this for initialization
    void Start () {
        StartCoroutine(PlaySequence(null));
    }

    public UnityAction onComplete { get; set; }

    /// <summary>
    /// Runs onComplete after playback. onComplete must be set, or this throws.
    /// </summary>
    private IEnumerator Sequence() {
        yield return StartCoroutine(PlaySequence(null));
        onComplete();
    }
}
