/*
 * A register that opens the economy overview: an agent's interaction queues a state that unlocks
 * an achievement, pushes the ECONOMY_OVERVIEW panel and starts its session, then pops the panel
 * and ends when the UI calls OnFinished.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Scripts/Interactable/Register")]
public class InteractableRegister : AgentInteractable
{
    private bool onceSelected;
    private bool onceInteracted;

    void Start()
    {
    }

    public override void OnSelectBegin()
    {
        base.OnSelectBegin();
        onceSelected = true;
    }

    /// <summary>
    /// Returns false after the first interaction; otherwise it shows the selection highlight and
    /// returns true.
    /// </summary>
    public bool DoHighlight()
    {
        if (onceInteracted)
        {
            return false;
        }
        OnSelectBegin();
        return true;
    }

    class AgentInteractionState : AgentActionSystem.State
    {
        AgentInteractionContext iContext;
        InteractableRegister register;
        bool finished;

        public AgentInteractionState(AgentInteractionContext context, InteractableRegister register)
        {
            iContext = context;
            this.register = register;
        }

        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            return !finished;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            // The achievement is set on every entry, not only the first.
            MonoSingleton<Player>.Instance.steam.SetUserAchievement(SteamIntegration.Achivement.EconomyViewed);

            UISystem.instance.PushPanelState(UISystem.Panel.ECONOMY_OVERVIEW);
            var economyUI = UISystem.instance.GetPanel<EconomyOverviewUI>(UISystem.Panel.ECONOMY_OVERVIEW, true);
            economyUI.BeginSession(iContext, register, OnFinished);

            // Set on entry, so highlighting stops once the overview has been opened.
            register.onceInteracted = true;
        }

        void OnFinished()
        {
            UISystem.instance.PopPanelState();
            finished = true;
        }
    }

    protected override void OnAgentInteract(AgentInteractionContext context)
    {
        context.actionQueue.QueueAction(new AgentInteractionState(context, this));
    }
}
