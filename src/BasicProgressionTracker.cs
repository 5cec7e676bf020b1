using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Progression of acts 1 and 2: once a fame criterion is met the act is held and the critic comes
/// to review a hung painting; the review screen offers the next act(s). An act with one way on
/// leaves the second criterion's faction at None.
/// </summary>
public class BasicProgressionTracker : ProgressionTracker
{
    [Serializable]
    public class FameCriteria
    {
        public AICustomerPersona.Faction faction = AICustomerPersona.Faction.None;
        public float fameTarget = 0.7f;

        public bool IsMet()
        {
            return faction != AICustomerPersona.Faction.None &&
                   MonoSingleton<Player>.Instance.GetFame(faction) >= fameTarget;
        }
    }

    [SerializeField]
    private FameCriteria firstCriteria = new FameCriteria();

    [SerializeField]
    private FameCriteria secondCriteria = new FameCriteria();

    [SerializeField]
    private string criticName = "Narcisse";

    [SerializeField]
    private string loseLevelName = "ActLoseBroke";

    [ShowInInspector]
    private bool criticCalled;

    [ShowInInspector]
    private bool lost;

    public bool IsFirstCriteriaMet()
    {
        return firstCriteria.IsMet();
    }

    public bool IsSecondCriteriaMet()
    {
        return secondCriteria.IsMet();
    }

    protected override void Start()
    {
        base.Start();
        player.economy.OnMoneyChange.AddListener(OnMoneyChange);
        StartCoroutine(FirstCheck());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (player != null)
            player.economy.OnMoneyChange.RemoveListener(OnMoneyChange);
    }

    /// <summary>
    /// Fame restored from a save may already meet a criterion; the check waits one frame so the
    /// spawner and day cycle of the act have started.
    /// </summary>
    private IEnumerator FirstCheck()
    {
        yield return null;
        OnFameUpdate();
    }

    private void OnMoneyChange(int money)
    {
        // Money at or below zero ends the act as a loss, once only.
        if (!lost && money <= 0)
        {
            lost = true;
            Lose();
        }
    }

    protected override void Lose()
    {
        SceneTransitioner.LoadScene(loseLevelName);
    }

    protected override void OnFameUpdate()
    {
        if (!criticCalled && (IsFirstCriteriaMet() || IsSecondCriteriaMet()))
        {
            criticCalled = true;
            Win();
        }
    }

    protected override void Win()
    {
        StartCoroutine(CriticSequence());
    }

    private IEnumerator CriticSequence()
    {
        // The critic needs an evaluated painting on the wall; the act runs on until there is one.
        InteractablePainting target = null;
        yield return new WaitUntil(() => (target = PickPainting()) != null);

        foreach (var customer in FindObjectsOfType<AICustomerController>())
            customer.stayIdle = true;
        foreach (var interactable in FindObjectsOfType<AgentInteractable>())
            interactable.isLocked = true;
        DayCycle.instance.paused = true;
        var spawner = FindObjectOfType<AgentSpawner>();
        spawner.StopCustomerSpawning();

        var critic = spawner.SpawnSpecial<ProgressionAgentController>(criticName);
        critic.target = target;
        // The critic comes in mid-act, after the scene's texts were translated.
        MonoSingleton<TranslationStore>.Instance.TranslateLiveObjects();
        critic.OnOpenReview.AddListener((sprite, nextLevel, display) =>
        {
            UISystem.instance.PushPanelState(UISystem.Panel.WIN);
            display(UISystem.instance.GetPanel<WinUI>(UISystem.Panel.WIN, true));
        });
    }

    /// <summary>
    /// The hung painting with the highest base price that no customer is judging (one judged now
    /// may be sold under the critic's eyes).
    /// </summary>
    private InteractablePainting PickPainting()
    {
        return FindObjectsOfType<InteractablePainting>()
            .Where(p => p.IsInteractable() && p.container.GetPainting().score.valid)
            .OrderByDescending(p => p.container.GetPainting().score.basePrice)
            .FirstOrDefault();
    }
}
