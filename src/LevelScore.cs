/*
 * Loads the stored best combo score from PlayerPrefs under the vehicle-list prefix when the object
 * starts.
 */
using UnityEngine;

public class LevelScore : MonoBehaviour
{
    public float winScore;
    public int bestScore;
    public string leaderboardID;

    // Use this for initialization
    private void Start()
    {
        bestScore = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_bestComboScore");
    }
}
