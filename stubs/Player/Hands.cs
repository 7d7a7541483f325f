// Stand-in of the Unity player's part (not the player): the user's hands and eyes; taps and typing reach the UI as NGUI's camera delivers them, and the screen is printed as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Hands
{
    /// <summary>The frame being run, counted by Step.</summary>
    public static int Frame { get; private set; }

    static UIManager s_ui;
    static readonly HashSet<PanelType> s_opening = new HashSet<PanelType>();
    static string[] s_script;
    static int s_line, s_wait;
    /// <summary>The objects held pressed (press, no release yet), in press order, with where the finger is on each.</summary>
    static readonly List<KeyValuePair<GameObject, Vector3>> s_held = new List<KeyValuePair<GameObject, Vector3>>();

    /// <summary>Runs one frame; from the frame UIManager exists, prints its panels as they finish opening and closing. Returns the frames run (0 once quit).</summary>
    public static int Step()
    {
        UIManager ui = UIManager._instance;
        if (ui != null && !ReferenceEquals(ui, s_ui))
        {
            s_ui = ui;
            s_opening.Clear();
            ui.OnPanelStartOpenEvent += type => s_opening.Add(type);
            ui.OnPanelStartCloseEvent += type => s_opening.Remove(type);
            ui.OnPanelFinishOpenEvent += type => { s_opening.Remove(type); Console.WriteLine("[Player] frame " + Frame + ": panel " + type + " opened"); };
            ui.OnPanelFinishCloseEvent += type => Console.WriteLine("[Player] frame " + Frame + ": panel " + type + " closed");
        }
        // NGUI's camera finds each held touch again every frame: the last one's point is its last world position.
        s_held.RemoveAll(h => h.Key == null);
        foreach (KeyValuePair<GameObject, Vector3> held in s_held) UICamera.lastWorldPosition = held.Value;
        Frame++;
        return EngineHost.RunUntilQuit(1);
    }

    /// <summary>Whether the city shows: the panel with MainScenePanel is open and no panel is still opening.</summary>
    public static bool CityShown()
    {
        return s_ui != null && s_opening.Count == 0 && s_ui.CurOpenedPanelList.Exists(p => p != null && p.GetComponent<MainScenePanel>() != null);
    }

    /// <summary>Reads the script's lines from the file ("-": standard input).</summary>
    public static void Load(string file)
    {
        s_script = (file == "-" ? Console.In.ReadToEnd() : File.ReadAllText(file)).Split('\n');
        s_line = s_wait = 0;
    }

    /// <summary>Runs the script's lines until a wait or its end; false once it has ended.</summary>
    public static bool RunScript()
    {
        if (s_wait > 0)
        {
            s_wait--;
            return true;
        }
        while (s_line < s_script.Length)
            if (Do(s_script[s_line++].Trim())) return true;
        return false;
    }

    /// <summary>One line of the script; true when it waits.</summary>
    static bool Do(string line)
    {
        if (line.Length == 0 || line[0] == '#') return false;
        Console.WriteLine("[Player] frame " + Frame + ": " + line);
        string[] words = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "tap" && words.Length > 1) Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
        else if (words[0] == "type" && words.Length > 1) Type(words[1], words.Length > 2 ? words[2] : "");
        else if (words[0] == "press" && words.Length > 1) Press(words[1], words.Length > 2 ? Position(words[2]) : (Vector3?)null);
        else if (words[0] == "release" && words.Length > 1) Release(words[1]);
        else if (words[0] == "slide" && words.Length > 2) Slide(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
        else if (words[0] == "screen") Console.Write(Screen());
        else if (words[0] == "pause")
        {
            // The app goes to the background and comes back (the home button).
            EngineHost.Pause(true);
            EngineHost.Pause(false);
        }
        else if (words[0] == "wait" && words.Length > 1 && int.Parse(words[1]) > 0)
        {
            s_wait = int.Parse(words[1]) - 1;
            return true;
        }
        else if (words[0] != "wait") Console.WriteLine("[Player] unknown command: " + line);
        return false;
    }

    /// <summary>Clicks the active object named so (or whose path ends so; the nth of them, from 0) as NGUI's camera does: press, release, click.
    /// A disabled button takes nothing. False when there is no such object or its button is off.</summary>
    public static bool Tap(string name, int nth = 0)
    {
        GameObject go = Find(name, nth);
        if (go == null) return false;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) return false;
        UICamera.lastWorldPosition = go.transform.position;
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
        return true;
    }

    /// <summary>Presses the active object named so and keeps it held, the finger at the world position given (x, y; the object's
    /// own position when none), as NGUI's camera does: the touch's point becomes UICamera.lastWorldPosition, now and every frame
    /// while held, and the object gets OnPress(true). A disabled button takes nothing. False when there is no such object.</summary>
    public static bool Press(string name, Vector3? at = null)
    {
        GameObject go = Find(name);
        if (go == null) return false;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) return false;
        Vector3 point = at ?? go.transform.position;
        s_held.RemoveAll(h => h.Key == go);
        s_held.Add(new KeyValuePair<GameObject, Vector3>(go, point));
        UICamera.lastWorldPosition = point;
        UICamera.Notify(go, "OnPress", true);
        return true;
    }

    /// <summary>Lifts the finger from the held object named so (or whose path ends so), where it was pressed: OnPress(false),
    /// then OnClick, as NGUI sends it when the touch ends on the object it pressed. False when no such object is held.</summary>
    public static bool Release(string name)
    {
        int i = s_held.FindIndex(h => h.Key != null && (Path(h.Key.transform) == name || Path(h.Key.transform).EndsWith("/" + name)));
        if (i < 0)
        {
            Console.WriteLine("[Player] " + name + " not held");
            return false;
        }
        GameObject go = s_held[i].Key;
        UICamera.lastWorldPosition = s_held[i].Value;
        s_held.RemoveAt(i);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
        return true;
    }

    /// <summary>"X Y" as a world position.</summary>
    static Vector3 Position(string xy)
    {
        string[] v = xy.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        System.Globalization.CultureInfo c = System.Globalization.CultureInfo.InvariantCulture;
        return new Vector3(float.Parse(v[0], c), v.Length > 1 ? float.Parse(v[1], c) : 0f, 0f);
    }

    /// <summary>Gives the UIInput named so the text and submits it. False when there is no such input.</summary>
    public static bool Type(string name, string text)
    {
        GameObject go = Find(name);
        UIInput input = go != null ? go.GetComponent<UIInput>() : null;
        if (input == null)
        {
            if (go != null) Console.WriteLine("[Player] no " + name);
            return false;
        }
        input.value = text;
        input.Submit();
        return true;
    }

    /// <summary>Drags the UISlider named so to the value (0..1), as NGUI's drag of its thumb does (its onChange runs).
    /// False when there is no such slider.</summary>
    public static bool Slide(string name, float value)
    {
        GameObject go = Find(name);
        UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
        if (slider == null) return false;
        slider.value = value;
        return true;
    }

    /// <summary>Each open panel (top last) and under it, in hierarchy order, its active labels, inputs, buttons, red dots and playing effects;
    /// while no panel is open, the scene's UI roots instead (the login screen); then the level's live actors (name, position, HP, state).</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Transform t in Shown())
        {
            OpenClosePanel panel = t.GetComponent<OpenClosePanel>();
            sb.Append(panel != null && panel.panelType != PanelType.None ? "panel " + panel.panelType + ": " : "scene: ").Append(t.name).Append('\n');
            foreach (Transform c in Walk(t))
                foreach (Component part in c.GetComponents<Component>())
                {
                    if (part is UILabel label && label.enabled) sb.Append("  label ").Append(c.name).Append(": ").Append(label.text.Replace("\n", "\\n")).Append('\n');
                    else if (part is UIInput input && input.enabled) sb.Append("  input ").Append(c.name).Append(": ").Append(input.value).Append('\n');
                    else if (part is UIButton button) sb.Append("  button ").Append(c.name).Append(button.isEnabled ? "" : " (off)").Append('\n');
                    else if (part is SystemInform inform && inform.systemInformIcon != null && inform.systemInformIcon.gameObject.activeInHierarchy)
                        sb.Append("  dot ").Append(c.name).Append('\n');
                    else if (part is OneTimeEffect effect && effect.IsSpawned) sb.Append("  effect ").Append(c.name).Append('\n');
                }
        }
        // Then the level's live actors as the battlefield shows them: the player's side first, then the enemies.
        LevelManager level = LevelManager._instance;
        if (level != null)
            foreach (List<ActorBasicState> side in new[] { level.PlayerList, level.EnemyList })
                foreach (ActorBasicState actor in side)
                    if (actor != null && actor.gameObject.activeInHierarchy)
                    {
                        Vector3 at = actor.CachedTransform.position;
                        sb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "actor {0} x={1:0.00} y={2:0.00} hp {3:0}/{4:0} {5}\n",
                            actor.name.Replace("(Clone)", ""), at.x, at.y, actor.Health, actor.MaxHealth, actor.CurState));
                    }
        return sb.ToString();
    }

    /// <summary>What the screen shows, top last: UIManager's open panels, else the active UI roots of the scene; then the other open panels.</summary>
    static List<Transform> Shown()
    {
        List<Transform> shown = new List<Transform>();
        if (s_ui != null)
            foreach (OpenClosePanel panel in s_ui.CurOpenedPanelList)
                if (panel != null && panel.gameObject.activeInHierarchy) shown.Add(panel.transform);
        if (shown.Count == 0)
            foreach (UIRoot root in UnityEngine.Object.FindObjectsOfType<UIRoot>())
                if (s_ui == null || root != s_ui.mainUIRoot) shown.Add(root.transform);
        // Then the open panels UIManager doesn't list (the loading screen, the reconnect notice) that no other panel holds.
        foreach (OpenClosePanel panel in UnityEngine.Object.FindObjectsOfType<OpenClosePanel>())
            if (panel.panelType == PanelType.None && panel.IsOpened && panel.gameObject.activeInHierarchy && Outermost(panel.transform) && !shown.Exists(panel.transform.IsChildOf))
                shown.Add(panel.transform);
        return shown;
    }

    /// <summary>The active object named so, or whose path ends so: in the open panels from the top, then in the scene. Prints "no NAME" when none.</summary>
    static GameObject Find(string name, int nth = 0)
    {
        List<Transform> places = Shown();
        places.Reverse();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.parent == null) places.Add(t);
        foreach (Transform place in places)
            foreach (Transform t in Walk(place))
            {
                string path = Path(t);
                if ((path == name || path.EndsWith("/" + name)) && nth-- == 0) return t.gameObject;
            }
        Console.WriteLine("[Player] no " + name);
        return null;
    }

    static string Path(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
        return path;
    }

    static bool Outermost(Transform t)
    {
        for (Transform p = t.parent; p != null; p = p.parent)
            if (p.GetComponent<OpenClosePanel>() != null) return false;
        return true;
    }

    /// <summary>The active objects under t (t first) in hierarchy order, leaving out panels that are not open.</summary>
    static List<Transform> Walk(Transform t)
    {
        List<Transform> list = new List<Transform>();
        OpenClosePanel panel = t.GetComponent<OpenClosePanel>();
        if (!t.gameObject.activeInHierarchy || panel != null && !panel.IsOpened) return list;
        list.Add(t);
        for (int i = 0; i < t.childCount; i++) list.AddRange(Walk(t.GetChild(i)));
        return list;
    }
}
