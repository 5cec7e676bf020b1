/*
 * Tracks one faction's fame for a level and ends the level in a win or a loss. Money reaching zero
 * loads the lose scene once. Fame above fameTarget starts a euphoric phase that ramps camera
 * bloom, saturation and a trip audio snapshot over wackynessTime. When fame then reaches 1,
 * WinSequence stops the day cycle and spawning and waits for the easel, customers and player to
 * settle. It then records analytics and an achievement, loads the win scene and fades the bloom
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Random = UnityEngine.Random;

[RequireComponent(typeof(AgentSpawner))]
public class WinProgressionTracker : ProgressionTracker
{
    [SerializeField]
    private SteamIntegration.Achivement achievementToTrigger;

    [SerializeField]
    private string winLevelName;

    [SerializeField]
    private AICustomerPersona.Faction faction;

    [ShowInInspector]
    private float startBloomIntensity;

    /// <summary>
    /// won and lost latch, so each outcome starts only once no matter how many updates follow.
    /// </summary>
    [ShowInInspector]
    private bool won;

    [ShowInInspector]
    private bool lost;

    [SerializeField]
    private float fameTarget = 0.9f;

    [SerializeField]
    private string loseLevelName = "ActLoseBroke";

    [SerializeField]
    private float wackynessTime = 20f;

    [SerializeField]
    private AnimationCurve wackynessProgression =
        new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));

    [SerializeField]
    private float endBloomIntensity = 3f;

    [SerializeField]
    private float endSaturationIntensity = 0.2f;

    protected override void Start()
    {
        base.Start();
        // Runs on each money change, and any amount at or below zero loses.
        MonoSingleton<Player>.Instance.economy.OnMoneyChange.AddListener(m =>
        {
            if (!lost && m <= 0)
            {
                lost = true;
                Lose();
            }
        });
        var go = new GameObject("VignetteCanvas");
        var cnvs = go.AddComponent<Canvas>();
        cnvs.renderMode = RenderMode.ScreenSpaceOverlay;
        // Checks the current fame once, so a level that starts above fameTarget goes straight into
        // the euphoric phase.
        OnFameUpdate();
    }

    protected override void Lose()
    {
        SceneTransitioner.LoadScene(loseLevelName);
    }

    protected override void OnFameUpdate()
    {
        // The comparison is strictly above the target: with the default 0.9, a fame of exactly 0.9
        // does not start it.
        if (!won && MonoSingleton<Player>.Instance.GetFame(faction) > fameTarget)
        {
            won = true;
            Win();
        }
    }

    protected override void Win()
    {
        StartCoroutine(EuphoricSequence());
    }

    private IEnumerator EuphoricSequence()
    {
        MonoSingleton<Player>.Instance.steam.SetUserAchievement(SteamIntegration.Achivement.ReachEuphoria);
        Debug.LogWarning("Wackyness initiated");
        var startTime = Time.time;
        var endTime = startTime + wackynessTime;
        var vignetteColor = new Color(1, 1, 1, 0);
        var bloom = CameraController.main.GetComponent<Bloom>();
        // Stored in a field so WinSequence can later fade the bloom back to this value.
        startBloomIntensity = bloom != null ? bloom.bloomIntensity : 0;
        var colorCor = CameraController.main.GetComponent<ColorCorrectionCurves>();
        var startSaturation = colorCor != null ? colorCor.saturation : 0;

        var audioTripper = UISystem.instance.GetComponentInChildren<AudioTripController>();
        if (audioTripper != null)
        {
            // The audio snapshot moves over the same wackynessTime as the visual effects.
            audioTripper.tripShot.TransitionTo(wackynessTime);
        }

        while (Time.time < endTime)
        {
            // The curve input falls from 1 to 0 over wackynessTime. With the default linear curve
            // and 20 s, 5 s in gives 15/20 = 0.75, so progress is 1 - 0.75 = 0.25 and a starting
            // bloom of 1 becomes Lerp(1, 3, 0.25) = 1.5.
            var remaining = wackynessProgression.Evaluate((endTime - Time.time) / wackynessTime);
            vignetteColor.a = (1 - remaining) * 0.2f;
            // Each effect is changed only when the camera has it.
            if (bloom != null)
            {
                bloom.bloomIntensity = Mathf.Lerp(startBloomIntensity, endBloomIntensity, 1 - remaining);
            }
            if (colorCor != null)
            {
                colorCor.saturation = Mathf.Lerp(startSaturation, endSaturationIntensity, 1 - remaining);
            }
            yield return null;
        }
        // If fame is already at 1, the win sequence starts now. Otherwise the fame update that
        // brings it to 1 triggers it.
        if (MonoSingleton<Player>.Instance.GetFame(faction) >= 1f)
        {
            StartCoroutine(WinSequence());
        }
        else
        {
            MonoSingleton<Player>.Instance.OnFameUpdate.AddListener(CheckWon);
        }
    }

    private void CheckWon()
    {
        // Only full fame wins. The listener then removes itself, so the win sequence starts only
        // once.
        if (MonoSingleton<Player>.Instance.GetFame(faction) < 1f)
            return;
        MonoSingleton<Player>.Instance.OnFameUpdate.RemoveListener(CheckWon);
        StartCoroutine(WinSequence());
    }

    private IEnumerator WinSequence()
    {
        DayCycle.instance.enabled = false;
        GetComponent<AgentSpawner>().StopCustomerSpawning();
        var easel = FindObjectOfType<InteractableEasel>();
        Debug.Log("Waiting for player to finish painting");
        // Waits until the easel has no painting or can no longer be interacted with.
        yield return new WaitWhile(() => easel.painting != null && easel.IsInteractable());
        // The customer list is taken once, so customers spawned later are not waited on; spawning
        // was stopped just above.
        var customers = FindObjectsOfType<AICustomerController>();
        foreach(var interactable in FindObjectsOfType<AgentInteractable>())
            interactable.isLocked = true;

        Debug.Log("Waiting for customers");
        // A destroyed customer compares equal to null in Unity, so customers who have left do not
        // block the wait.
        yield return new WaitUntil(() => customers.All(c => c == null || c.isIdle));

        var player = FindObjectOfType<MainCharacterController>();
        Debug.Log("Waiting for idle player");
        yield return new WaitUntil(() => player.isIdle);

        Analytics.CustomEvent("onGameOver", new Dictionary<string, object>
        {
            {"daysSurvivedInLevel", DayCycle.instance.today.Subtract(DayCycle.instance.sceneStartDateTime).Days},
            {"victory", true},
            {"activeScene", SceneManager.GetActiveScene().name}
        });

        var tripper = UISystem.instance.GetComponentInChildren<AudioTripController>();
        if (tripper != null)
        {
            tripper.mainShot.TransitionTo(2f);
        }

        MonoSingleton<Player>.Instance.steam.SetUserAchievement(achievementToTrigger);
        // The bloom fade below runs while the curtains close, because SceneLoad holds the new
        // scene back for several seconds, longer than this 2 s fade.
        SceneTransitioner.LoadScene(winLevelName);
        var bloom = CameraController.main.GetComponent<Bloom>();
        if (bloom != null)
        {
            var startBloom = bloom.bloomIntensity;
            var startTime = Time.time;
            while (Time.time < startTime+2)
            {
                // Progress (Time.time - startTime) / 2 goes from 0 to 1 over 2 s, returning the
                // bloom to the value saved when the euphoric phase began.
                bloom.bloomIntensity = Mathf.Lerp(startBloom, startBloomIntensity, ((Time.time-startTime)/2));
                yield return null;
            }
        }

    }
}
