/*
 * Gathers the game's vehicle, opponent, effect and showroom prefabs in one scene object, all set
 * in the Inspector. Instance finds that object with a cached FindObjectOfType lookup.
 * getPrefsPrefix supplies the string that PlayerData puts in front of its PlayerPrefs key.
 */
using UnityEngine;

/// <summary>
/// Holds every vehicle prefab of the game and the prefix that starts every PlayerPrefs key.
/// </summary>
public class VehicleList : MonoBehaviour
{
    private static VehicleList _Instance;

    public static VehicleList Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<VehicleList>();
            }

            return _Instance;
        }
    }

    /// <summary>
    /// Changing this prefix makes totals saved under the old prefix unreachable to callers that
    /// build keys with getPrefsPrefix. Each prefix keeps its own separate values.
    /// </summary>
    [Header("Prefs")]
    public string prefsPrefix;

    [Header("Player Vehicles")]
    public GameObject[] playerCars;
    public GameObject[] multiplayerCars;
    public GameObject[] playerTanks;
    public GameObject playerMech;
    public GameObject[] bigPlayerCars;

    [Header("Opponents")]
    public GameObject[] aiCars;
    public GameObject aiTankEnemy;
    public GameObject[] bigAiCars;
    public GameObject[] specialEnemies;

    [Header("Player Effects")]
    public GameObject playerExplosion;
    public GameObject playerFire;

    [Header("Showroom Dummies")]
    public GameObject[] dummyCars;
    public GameObject[] tankDummies;
    public GameObject[] bigDummyCars;
    public GameObject dummySpecial;

    public string getPrefsPrefix()
    {
        return prefsPrefix;
    }
}
