/*
 * Holds two AudioMixerSnapshot references and two integer speed settings exposed to the inspector;
 * Start performs no work.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

/*Obsolete script*/

public class AudioTripController : MonoBehaviour
{

    [SerializeField]
    public AudioMixerSnapshot tripShot;
    [SerializeField]
    public AudioMixerSnapshot mainShot;

    [SerializeField]
    private int startSpeed;

    [SerializeField]
    private int stopSpeed;

    void Start () {

    }

}
