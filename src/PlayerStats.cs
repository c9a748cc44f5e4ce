using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows per-level statistics kept in PlayerPrefs under keys built from the prefix and level
/// number.
/// </summary>
public class PlayerStats : MonoBehaviour {

    public Text statsLabel;

    public Text labelPlayed;
    public Text labelWon;
    public Text labelLost;
    public Text labelTime;

    // Use this for initialization
    void Start () {
        UpdateStats();
    }

    // LEVEL GET

    private int GetTimesPlayed() {
        // The zero-based selected index plus one gives a one-based level in the key. A level never
        // played reads as 0.
        var tmpIndex = ALRORIOSingleton<MPLevelManager>.I.selectedLevelIndex + 1;
        var xHolder = VehicleList.Instance.getPrefsPrefix() + "_level_" + tmpIndex + "_timesPlayed";
        var yHolder = PlayerPrefs.GetInt(xHolder);
        return yHolder;
    }

    private float GetBestTime()
    {
        var tmpIndex = ALRORIOSingleton<MPLevelManager>.I.selectedLevelIndex + 1;
        var xHolder = VehicleList.Instance.getPrefsPrefix() + "_level_" + tmpIndex + "_bestTime";
        var yHolder = PlayerPrefs.GetFloat(xHolder);
        return yHolder;
    }

    private int GetTimesWon()
    {
        var tmpIndex = ALRORIOSingleton<MPLevelManager>.I.selectedLevelIndex + 1;
        var xHolder = VehicleList.Instance.getPrefsPrefix() + "_level_" + tmpIndex + "_timesWon";
        var yHolder = PlayerPrefs.GetInt(xHolder);
        return yHolder;
    }

    private int GetTimesLost()
    {
        var tmpIndex = ALRORIOSingleton<MPLevelManager>.I.selectedLevelIndex + 1;
        var xHolder = VehicleList.Instance.getPrefsPrefix() + "_level_" + tmpIndex + "_timesLost";
        var yHolder = PlayerPrefs.GetInt(xHolder);
        return yHolder;
    }

    // Show Stats
    public void UpdateStats() {
        labelPlayed.text = GetTimesPlayed().ToString();
        labelWon.text = GetTimesWon().ToString();
        labelLost.text = GetTimesLost().ToString();
        // Best time is printed raw, so an unplayed level shows "0".
        labelTime.text = GetBestTime().ToString();
    }
}
