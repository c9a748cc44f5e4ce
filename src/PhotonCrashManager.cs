using UnityEngine;

/// <summary>
/// The multiplayer side of a round: when the scene enables it, the player's car is spawned over
/// Photon instead of locally, and the arena waits for isPlayerSpawned.
/// </summary>
public class PhotonCrashManager : MonoBehaviour
{
    private static PhotonCrashManager _Instance;

    public static PhotonCrashManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<PhotonCrashManager>();
            }

            return _Instance;
        }
    }

    public bool isMultiplayerEnabled;
    public bool isPlayerSpawned;

    /// <summary>
    /// SpawnMultiplayer sets isPlayerSpawned once the car exists.
    /// </summary>
    public void SetCarIndex(int carIndex)
    {
        SceneVehicleSpawner.Instance.SpawnMultiplayer(carIndex);
    }
}
