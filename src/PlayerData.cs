/*
 * Adds each round's experience to a running total kept in PlayerPrefs, under VehicleList's prefix
 * followed by "PlayerExp".
 */
using UnityEngine;

/// <summary>
/// The player's saved experience, raised by each round's score.
/// </summary>
public class PlayerData : MonoBehaviour
{
    private static PlayerData _Instance;

    public static PlayerData Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<PlayerData>();
            }

            return _Instance;
        }
    }

    public void UpdatePlayerExp(int exp)
    {
        string key = VehicleList.Instance.getPrefsPrefix() + "PlayerExp";
        // A key that has never been set reads as 0, so the first call stores exp itself. For
        // example, 0 + 120 gives 120.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + exp);
    }
}
