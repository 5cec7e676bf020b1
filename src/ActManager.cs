/*
 * A "Cancel" press toggles a pause that freezes the time scale, saves the player and pushes the
 * game menu panel. Start publishes the static instance and registers the spawner's player expenses
 * with the economy.
 */
using UnityEngine;

[RequireComponent(typeof(AIAgentStorage), typeof(AgentSpawner), typeof(DayCycle))]
[AddComponentMenu("Scripts/Character/Game Manager")]
public class ActManager : MonoBehaviour {
    public ActManager() {
        // Pausing is on by default; the inspector-visible property can turn it off.
        pausingEnabled = true;
    }

    private AgentSpawner agentSpawner;
    public static ActManager inst { get; private set; }
    private UISystem.Panel prevPanelStates;

    [ShowInInspector]
    public  bool              pausingEnabled { get; set; }
    public  bool              paused { get; private set; }

    [SerializeField]
    private bool clearLastWeekBudget;

    // Use this for initialization
    void Start()
    {
        inst = this;

        agentSpawner = GetComponent<AgentSpawner>();
        MonoSingleton<Player>.Instance.economy.FlushFresh();
        if(clearLastWeekBudget)
            MonoSingleton<Player>.Instance.economy.LastWeekBudget.budgetItems.Clear();
        MonoSingleton<Player>.Instance.economy.AddDailyExpenses(agentSpawner.playerExpenses);
    }
	
    void Update() {
        if (Input.GetButtonDown("Cancel")) {
            if (paused) {
                Unpause();
            }
            else if (pausingEnabled) {
                Pause();
            }
        }
    }

    public void Pause() {
        // With timeScale at zero Unity stops calling FixedUpdate, so the DayCycle clock also halts
        // while paused.
        Time.timeScale = 0;
        prevPanelStates = UISystem.instance.panelStates;
        MonoSingleton<Player>.Instance.SaveGame();
        UISystem.instance.PushPanelState(UISystem.Panel.GAME_MENU);
        // This flips the flag rather than setting it, so Pause and Unpause must alternate, as
        // Update ensures.
        paused = !paused;
    }

    public void Unpause() {
        Time.timeScale = 1;
        UISystem.instance.PopPanelState();
        paused = !paused;
    }

}
