/*
 * Runs the painting inspector for one painting at a time. BeginSession stores the painting, its
 * container, the agent context and a completion callback in a Session, then fills the name field.
 * Every button handler works on that session, so BeginSession must come first. Handlers that close
 * the inspector call onFinished and then drop the session.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PaintingInspectorUI : MonoBehaviour
{
    Session session;

    class Session
    {
        public InteractablePainting painting;
        public PaintingContainer container;
        public AgentInteractionContext agentContext;
        public Action onFinished;
    }

    [SerializeField]
    InputField nameText;

    bool firstClickOutsideArea = false;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void TrashPainting()
    {
        Player.Instance.steam.SetUserAchievement(SteamIntegration.Achivement.PaintingTrashed);
        // The painting is taken out of its container before its source and its GameObject are
        // destroyed.
        Painting p = session.container.TakePainting();
        Destroy(p.source);
        Destroy(p.gameObject);
        session.onFinished();
        session = null;
    }
    void OnCloseButtonPressed()
    {
        session.onFinished();
        session = null;
    }
    void OnOkButtonPressed()
    {
        var score = session.container.GetPainting().score;
        string name = nameText.text;
        session.container.GetPainting().name = name;
        // The typed name is written to both the painting and its score, and the score is where
        // BeginSession reads it back from.
        score.name = name;
        OnCloseButtonPressed();
    }
    void OnUpgradeButtonPressed()
    {
        Player.Instance.economy.AddTransaction(-30, "Upgrades", "frame");
        session.container.UpgradePaintingFrame();
                
    }
    void OnSaveButtonPressed()
    {
        session.container.GetPainting().SaveToFile();
    }
    void OnSaveScreenshotButtonPressed()
    {
        Player.Instance.steam.WriteScreenshot(session.painting.container.GetPainting().source);
    }
    void OnNameTextChange()
    {
    }
    public void BeginSession(AgentInteractionContext context, InteractablePainting caller, Action onFinished)
    {
        Debug.Log("Session begun!");
        session = new Session();
        session.agentContext = context;
        session.painting = caller;
        session.container = caller.container;
        session.onFinished = onFinished;

        nameText.text = session.container.GetPainting().score.name;
        // Selecting the field gives it focus, so the name can be typed straight away.
        nameText.Select();
    }
}
