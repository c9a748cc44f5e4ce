/*
 * Runs typed text commands against Engine and returns a reply for each one. Start registers the
 * scenes, loads MainMenu and steps one frame. Execute splits a line into words and passes it to
 * Click, Engine.Run, PressKey, Trigger or Collide, and each of these is followed by Engine.Step.
 * The show command walks every root through All and PathOf to list the visible texts, using the
 * same slash paths that click and hit pass to Engine.Find.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The host's part: the typed commands of the example, run against the engine stand-in.
public static class Host
{
    public static void Start()
    {
        Scenes.Register();
        Engine.LoadScene("MainMenu");
        Engine.Step();
    }

    /// <summary>
    /// Recurses up to the root, so a button named Play under Entrance under MainMenu becomes
    /// "MainMenu/Entrance/Play".
    /// </summary>
    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Yields depth-first in pre-order: the node itself comes first, then each child's whole
    /// subtree in child-index order.
    /// </summary>
    public static IEnumerable<Transform> All(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (Transform c in All(t.GetChild(i)))
                yield return c;
    }

    public static List<string> Texts()
    {
        List<string> lines = new List<string>();
        // ToList copies the roots before the walk starts. A line is added only when the object is
        // active in the hierarchy and its Text component is enabled.
        foreach (GameObject root in Engine.Roots.ToList())
            foreach (Transform t in All(root.transform))
            {
                Text text = t.GetComponent<Text>();
                if (text != null && t.gameObject.activeInHierarchy && text.enabled)
                    lines.Add(PathOf(t) + ": " + text.text);
            }
        return lines;
    }

    public static string Click(string path)
    {
        // Input comes after the frame's Starts, so a scene just loaded has started.
        Engine.RunStarts();
        GameObject go = Engine.Find(path);
        if (go == null)
            return "no object at " + path;
        // The checks run in order: missing object, no Button, then inactive or non-interactable.
        // Each of these returns before the listener runs, and none of them steps a frame.
        Button button = go.GetComponent<Button>();
        if (button == null)
            return path + " is not a button";
        if (!go.activeInHierarchy || !button.enabled || !button.interactable)
            return path + " is inactive";
        // As Unity does, a listener's exception is logged and the program goes on.
        try { button.onClick.Invoke(); }
        catch (Exception e) { Engine.Report(path, "onClick", e); }
        Engine.Step();
        return "clicked " + path;
    }

    public static string Execute(string line)
    {
        // With a null separator array the split is on whitespace, and RemoveEmptyEntries drops
        // runs of spaces. An empty or blank line therefore gives no parts and returns null.
        string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#"))
            return null;
        float number;
        switch (parts[0])
        {
            case "click":
                // Rejoins the remaining words with single spaces, so "Levels/Level 1" survives but
                // doubled spaces collapse to one.
                return parts.Length > 1 ? Click(string.Join(" ", parts, 1, parts.Length - 1)) : "usage: click PATH";
            case "wait":
                // The invariant culture makes "0.5" parse the same on every locale. The reply
                // echoes the word as it was typed.
                if (parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return "usage: wait SECONDS";
                Engine.Run(number);
                return "waited " + parts[1] + " s";
            case "key":
                KeyCode key;
                // The true argument makes the key name case-insensitive, so "space" and "Space"
                // both parse.
                if (parts.Length != 2 || !Enum.TryParse(parts[1], true, out key))
                    return "unknown key";
                Engine.PressKey(key);
                Engine.Step();
                return "pressed " + key;
            case "hit":
            case "touch":
                // Paths may hold spaces ("Levels/Level 1/CP1"): the first split where both objects exist.
                int end = parts[0] == "hit" ? parts.Length - 1 : parts.Length;
                GameObject a = null, b = null;
                string pathA = parts.Length > 1 ? parts[1] : "", pathB = parts.Length > 2 ? parts[2] : "";
                // k is the first word of the second path. For "hit Levels/Level 1/CP1 Car 5", end
                // is 4. At k=2 the split tries "Levels/Level" and "1/CP1 Car"; at k=3 it tries
                // "Levels/Level 1/CP1" and "Car". The loop stops at the first split where both
                // objects are found.
                for (int k = 2; k < end && (a == null || b == null); k++)
                {
                    a = Engine.Find(string.Join(" ", parts, 1, k - 1));
                    b = Engine.Find(string.Join(" ", parts, k, end - k));
                    if (a != null && b != null) { pathA = string.Join(" ", parts, 1, k - 1); pathB = string.Join(" ", parts, k, end - k); }
                }
                // With two or more path words, the reply names whichever of pathA or pathB cannot
                // be found. These default to the second and third words when no split matched.
                if (a == null || b == null)
                    return end > 2 ? "no object at " + (Engine.Find(pathA) == null ? pathA : pathB) : "usage: " + parts[0] + " PATH_A PATH_B" + (parts[0] == "hit" ? " SPEED" : "");
                // Only hit is refused while time is stopped; touch still triggers.
                if (parts[0] == "hit" && Time.timeScale == 0f)
                    return "no contact: time is stopped";
                if (parts[0] == "touch")
                    Engine.Trigger(a, b);
                else if (float.TryParse(parts[end], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    Engine.Collide(a, b, number);
                else
                    return "usage: hit PATH_A PATH_B SPEED";
                Engine.Step();
                return parts[0] + " " + pathA + " " + pathB;
            case "show":
                return "scene " + Application.loadedLevelName + "\n" + string.Join("\n", Texts());
            case "prefs":
                return string.Join("\n", Engine.PlayerPrefsEntries.Select(e => e.Key + " = " + e.Value));
            case "quit":
                Application.Quit();
                return "bye";
            default:
                return "unknown command " + parts[0];
        }
    }
}
