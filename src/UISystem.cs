using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Root of the "menuContent" scene. Shows exactly the panels of the state on top of its stack; an
/// empty stack is the BASE state. Kept across scene loads.
/// </summary>
public class UISystem : MonoBehaviour
{
    [Flags]
    public enum Panel
    {
        NONE = 0,
        BASE = 1,
        EASEL = 2,
        GAME_MENU = 4,
        CREDITS = 8,
        PAINTING_INSPECTOR = 16,
        ECONOMY_OVERVIEW = 32,
        WIN = 64
    }

    [Serializable]
    public class PanelEntry
    {
        public Panel panel;
        public GameObject root;
    }

    public static UISystem instance { get; private set; }

    [SerializeField]
    private PanelEntry[] panels = new PanelEntry[0];

    public SpeechBubbleManager speechManager;

    private readonly Stack<Panel> states = new Stack<Panel>();

    public Panel panelStates
    {
        get { return states.Count > 0 ? states.Peek() : Panel.BASE; }
    }

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
        ApplyState();
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// States pushed by the scene that was replaced (a menu opened during the transition) have no
    /// one left to pop them.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single)
            Clear();
    }

    private void Update()
    {
        if (!Input.GetButtonDown("Fire1"))
            return;

        var shown = panels.Where(IsShown).ToArray();
        // A click inside any shown panel is the panel's own; only a click outside all of them
        // tells the shown panels.
        if (shown.Length == 0 || shown.Any(p => p.root.transform is RectTransform &&
            RectTransformUtility.RectangleContainsScreenPoint((RectTransform)p.root.transform, Input.mousePosition, null)))
            return;

        foreach (var p in shown)
            p.root.transform.BroadcastMessage("OnClickOutsideUI", SendMessageOptions.DontRequireReceiver);
    }

    public void PushPanelState(Panel state)
    {
        states.Push(state);
        ApplyState();
    }

    public void PopPanelState()
    {
        if (states.Count > 0)
            states.Pop();
        ApplyState();
    }

    /// <summary>
    /// Back to the base state, dropping every pushed state.
    /// </summary>
    public void Clear()
    {
        states.Clear();
        ApplyState();
    }

    /// <summary>
    /// With onlyIfShown false the panel is found even while hidden.
    /// </summary>
    public T GetPanel<T>(Panel panel, bool onlyIfShown) where T : Component
    {
        foreach (var entry in panels)
        {
            if ((entry.panel & panel) == 0 || (onlyIfShown && !IsShown(entry)))
                continue;
            var component = entry.root.transform.GetComponentInChildren<T>(true);
            if (component != null)
                return component;
        }
        return null;
    }

    private bool IsShown(PanelEntry entry)
    {
        return (entry.panel & panelStates) != 0 && entry.root.activeInHierarchy;
    }

    private void ApplyState()
    {
        var state = panelStates;
        foreach (var entry in panels)
            entry.root.SetActive((entry.panel & state) != 0);
    }
}
