/*
 * Fills four labels with the selected level's stored play, win and loss counts and its best time.
 * Values are read from PlayerPrefs at Start, or whenever UpdateStats is called again.
 */
using UnityEngine;
using UnityEngine.UI;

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
        // Levels are keyed from 1: selectedLevelIndex 2 reads prefix + _level_3_timesPlayed. A key
        // that was never written reads as 0.
        var levelNumber = MPLevelManager.I.selectedLevelIndex + 1;
        var key = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNumber + "_timesPlayed";
        return PlayerPrefs.GetInt(key);
    }

    private float GetBestTime()
    {
        var levelNumber = MPLevelManager.I.selectedLevelIndex + 1;
        var key = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNumber + "_bestTime";
        return PlayerPrefs.GetFloat(key);
    }

    private int GetTimesWon()
    {
        var levelNumber = MPLevelManager.I.selectedLevelIndex + 1;
        var key = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNumber + "_timesWon";
        return PlayerPrefs.GetInt(key);
    }

    private int GetTimesLost()
    {
        var levelNumber = MPLevelManager.I.selectedLevelIndex + 1;
        var key = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNumber + "_timesLost";
        return PlayerPrefs.GetInt(key);
    }

    // Show Stats
    public void UpdateStats() {
        labelPlayed.text = GetTimesPlayed().ToString();
        labelWon.text = GetTimesWon().ToString();
        labelLost.text = GetTimesLost().ToString();
        // The best time uses default float formatting, so a level with no stored time shows 0.
        labelTime.text = GetBestTime().ToString();
    }
}
