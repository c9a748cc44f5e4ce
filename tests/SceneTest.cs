using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example afresh: new PlayerPrefs file, engine reset, MainMenu loaded.
public abstract class SceneTest
{
    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
        Engine.Reset();
        Advertisement.NextResult = ShowResult.Finished;
        Host.Start();
    }

    protected static string Run(params string[] commands)
    {
        return string.Join("\n", commands.Select(Host.Execute));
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
