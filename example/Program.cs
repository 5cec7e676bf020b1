// The example host: registers the scenes and prefabs, boots "main" and turns typed lines into input and screen reads.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// One simulated frame at 60 per second; "wait 0.5" steps round(0.5 * 60) = 30 of them.
    /// </summary>
    const float Frame = 1f / 60f;

    // The Assets folder of the checkout: walks up from the working directory (then from the program) to the folder holding Game.sln.
    public static string RepoRoot()
    {
        // The working directory is searched first; the program's own folder is tried only when no
        // ancestor of the working directory holds Game.sln.
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
        throw new DirectoryNotFoundException("no Game.sln above " + Directory.GetCurrentDirectory());
    }

    // Everything the engine does before the first scene loads.
    public static void Setup(string persistentPath)
    {
        EngineHost.Reset();
        // Created before it is handed to the engine; CreateDirectory does nothing when the folder
        // already exists.
        Directory.CreateDirectory(persistentPath);
        EngineHost.SetDataFolders(Path.Combine(RepoRoot(), "Assets"), persistentPath);
        EngineHost.RegisterLayer(8, "Walkable");
        EngineHost.RegisterLayer(9, "Interactable");
        Prefabs.Register();
        MainScene.Register();
        MenuContent.Register();
        ActScenes.Register();
        EndingScenes.Register();
        Agents.Register();
    }

    public static int Run(TextReader input, TextWriter output)
    {
        // GAME_PERSISTENT_PATH overrides the save folder; without it, the folder "persistent"
        // beside Game.sln is used.
        Setup(Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH") ?? Path.Combine(RepoRoot(), "persistent"));
        EngineHost.Boot("main");
        string line;
        // The quit check comes before ReadLine, so no line is read after a quit request; end of
        // input (null) also ends the loop.
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            // Blank lines get no echo and no frame step.
            if (line.Trim().Length == 0) continue;
            output.WriteLine("> " + line.Trim());
            if (!Execute(line, output)) break;
        }
        // 0 whether the input ran out, the engine asked to quit or a command returned false.
        return 0;
    }

    // Runs one command line; false when the program should end.
    public static bool Execute(string line, TextWriter output)
    {
        // Only unparsable numbers (FormatException) and missing words (for example "mouse 10" with
        // no y) become "bad command" and keep the loop going; other exceptions propagate.
        try { return Command(line, output); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            output.WriteLine("bad command: " + line.Trim());
            return true;
        }
    }

    static bool Command(string line, TextWriter output)
    {
        // Count 2 splits off just the command word, so "type Name hello world" gives "type" and
        // "Name hello world"; the remainder is trimmed next.
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "wait":
                // "wait 1.5" steps 90 frames and stops early on a quit request; wait skips the
                // extra frame every other input command gets.
                for (int i = (int)Math.Round(Num(arg) * 60); i > 0 && !EngineHost.QuitRequested; i--) EngineHost.Step(Frame);
                break;
            case "mouse":
                var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                EngineHost.SetMousePosition(new Vector3(Num(xy[0]), Num(xy[1]), 0));
                break;
            case "down": EngineHost.Press(arg); break;
            case "up": EngineHost.Release(arg); break;
            case "scroll": EngineHost.Scroll(new Vector2(0, Num(arg))); break;
            case "click":
                var b = Shown<Button>(arg, output);
                // The click handlers are called directly, not through a pointer, which is why
                // Shown checks usability first.
                if (b != null) b.onClick.Invoke();
                break;
            case "toggle":
                var t = Shown<Toggle>(arg, output);
                if (t != null) t.isOn = !t.isOn;
                break;
            case "slider":
                var sa = arg.Split(' ');
                // The last word is the value and the rest is the name, so "slider Music Volume
                // 0.5" sets "Music Volume" to 0.5.
                var s = Shown<Slider>(string.Join(" ", sa.Take(sa.Length - 1)), output);
                if (s != null) s.value = Num(sa[sa.Length - 1]);
                break;
            case "dropdown":
                // Here the name is only the first word, and the rest is the option text, which may
                // contain spaces.
                var da = arg.Split(' ', 2);
                var d = Shown<Dropdown>(da[0], output);
                if (d == null) break;
                // Exact text match; with no text given, only an empty option matches.
                var index = d.options.FindIndex(o => o.text == (da.Length > 1 ? da[1] : ""));
                if (index < 0) output.WriteLine("no option: " + arg);
                else d.value = index;
                break;
            case "type":
                var ta = arg.Split(' ', 2);
                var f = Shown<InputField>(ta[0], output);
                if (f == null) break;
                f.ActivateInputField();
                f.text = ta.Length > 1 ? ta[1] : "";
                f.DeactivateInputField();
                break;
            // Returns before the frame step, so reading the screen never advances time.
            case "screen": Screen(output); return true;
            case "quit": return false;
            default: output.WriteLine("unknown command: " + parts[0]); return true;
        }
        // A player's input lands in a frame: the rest of that frame runs before the next line.
        if (parts[0] != "wait" && !EngineHost.QuitRequested) EngineHost.Step(Frame);
        // A quit requested during that frame also ends the loop.
        return !EngineHost.QuitRequested;
    }

    /// <summary>
    /// The invariant culture reads a dot as the decimal point on any system locale.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // The shown control of that name, if the player can use it now.
    static T Shown<T>(string name, TextWriter output) where T : Selectable
    {
        // Several controls may share a name; inactive or disabled ones are ignored.
        var shown = UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.name == name && c.isActiveAndEnabled).ToList();
        var found = shown.FirstOrDefault(Usable);
        // "no shown" when no active control has the name; "not usable" when some do, but none is
        // interactable with its raycaster on.
        if (found == null) output.WriteLine((shown.Count == 0 ? "no shown " : "not usable: ") + typeof(T).Name.ToLowerInvariant() + " " + name);
        return found;
    }

    static bool Usable(Selectable s) => s.IsInteractable() && Reachable(s);

    // A control takes clicks only while the raycaster of its canvas (if it has one) is on.
    static bool Reachable(Component c)
    {
        // The search includes the control's own object, and the nearest raycaster above it
        // decides.
        var raycaster = c.GetComponentInParent<GraphicRaycaster>();
        return raycaster == null || raycaster.enabled;
    }

    // What a player can read: every shown text and control, in hierarchy order.
    public static void Screen(TextWriter output)
    {
        var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy).ToList();
        foreach (var root in roots) Walk(root, output);
    }

    static void Walk(Transform t, TextWriter output)
    {
        // Stops the walk at an inactive child, so its whole subtree prints nothing.
        if (!t.gameObject.activeInHierarchy) return;
        foreach (var c in t.GetComponents<Component>())
        {
            // A disabled Text or control prints nothing; components that are not Behaviours always
            // reach Describe.
            if (c is Behaviour be && !be.enabled) continue;
            var line = Describe(c);
            if (line != null) output.WriteLine(line);
        }
        for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), output);
    }

    static string Describe(Component c)
    {
        // Uses the same test as Shown, so a control listed without the marker can be used by
        // click, toggle and the other commands.
        string state(Selectable s) => Usable(s) ? "" : " (not interactable)";
        switch (c)
        {
            case Text text:
                // A text is skipped when it is empty, when its colour alpha times its renderer
                // alpha is 0.01 or less, or when any CanvasGroup above it is faded that far.
                if (string.IsNullOrEmpty(text.text) || text.color.a * text.canvasRenderer.GetAlpha() <= 0.01f
                    || text.GetComponentsInParent<CanvasGroup>().Any(g => g.alpha <= 0.01f)) return null;
                // A label directly under a control carries the control's name, as in "text
                // Start/Label: Play".
                var owner = text.transform.parent != null ? text.transform.parent.GetComponent<Selectable>() : null;
                return "text " + (owner != null ? owner.name + "/" : "") + text.name + ": " + Flat(text.text);
            case Button b: return "button " + b.name + state(b);
            case Toggle t: return "toggle " + t.name + " " + (t.isOn ? "on" : "off") + state(t);
            case Slider s: return "slider " + s.name + " " + s.value.ToString(CultureInfo.InvariantCulture) + " (" + s.minValue.ToString(CultureInfo.InvariantCulture) + ".." + s.maxValue.ToString(CultureInfo.InvariantCulture) + ")" + state(s);
            // The chosen option's text is shown, or "" when value is out of range, followed by
            // every option.
            case Dropdown d: return "dropdown " + d.name + " \"" + (d.value >= 0 && d.value < d.options.Count ? d.options[d.value].text : "") + "\" of [" + string.Join(", ", d.options.Select(o => o.text)) + "]" + state(d);
            case InputField f: return "input " + f.name + " \"" + Flat(f.text) + "\"" + state(f);
        }
        return null;
    }

    /// <summary>
    /// Turns line breaks into the two characters \n and drops carriage returns, so each component
    /// stays on one output line.
    /// </summary>
    static string Flat(string s) => s.Replace("\r", "").Replace("\n", "\\n");
}

public static class Program
{
    public static int Main() => Host.Run(Console.In, Console.Out);
}
