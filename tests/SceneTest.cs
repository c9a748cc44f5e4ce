using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example afresh: new PlayerPrefs file, engine reset, MainMenu loaded; the file goes after the test.
public abstract class SceneTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        Engine.Reset();
        Host.Start();
    }

    public virtual void Dispose() { File.Delete(prefs); }

    protected static string Run(params string[] commands)
    {
        return string.Join("\n", commands.Select(Host.Execute));
    }

    // The player hits the AI until it is dead (its health bar reports AI_Died).
    protected static void Crush(GameObject ai)
    {
        for (int i = 0; i < 40 && !ai.GetComponent<DamageManager>().isDead; i++)
            Run("hit " + Host.PathOf(GameManager.I.playerObject.transform) + " " + Host.PathOf(ai.transform) + " 30");
        Run("wait 0.1");
    }

    // Runs the check under the named culture, then puts the thread's culture back.
    protected static void InCulture(string name, Action check)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(name);
        try { check(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    protected static string TextAt(string path)
    {
        return Engine.Find(path).GetComponent<Text>().text;
    }

    protected static string P(string key)
    {
        return VehicleList.Instance.getPrefsPrefix() + key;
    }
}
