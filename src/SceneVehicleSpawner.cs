/*
 * Spawns the local player's vehicle at the current level's start point and, when multiplayer is
 * on, an opponent vehicle placed beside it. Awake sets the time scale and takes the car arrays
 * from VehicleList. Start reads the saved car index and finds the level's start transform, then
 * either hands the index to PhotonCrashManager or calls Spawn itself. Spawn and SpawnMultiplayer
 * choose a prefab from the active ModeManager mode, aim the camera and register the car with
 * GameManager; Spawn may then start the delayed opponent spawn. Every spawn path moves the shared
 * startingPosition transform itself, so its shifts add up from call to call.
 */
using System.Collections;
using System.Collections.Generic;
using EVP;
using UnityEngine;

public class SceneVehicleSpawner : MonoBehaviour
{
    public enum GameType
    {
        freeRoamMode,
        highwayMode,
        arenaMode
    };

    public enum DayType
    {
        day,
        night
    };

    public GameType _gameType;
    public DayType _dayType;
    public Transform startingPosition;
    internal GameObject[] playerCars;
    internal GameObject[] otherCars;

    internal VehicleCamera carCamera;
    private GameObject playerCar;
    private GameObject otherCar;

    public VehicleCameraController cameraObject;

    public MP_GameManager mp;
    /// <summary>
    /// Filled on the first read of Instance and reused after that.
    /// </summary>
    private static SceneVehicleSpawner _Instance;
    public bool spawnAtOffset;
    public int currentCarIndex;

    public bool multiplayerEnabled = true;

    /// <summary>
    /// Searches the scene only while nothing is cached; if no spawner exists, this returns null
    /// each time.
    /// </summary>
    public static SceneVehicleSpawner Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<SceneVehicleSpawner>();
            }
            return _Instance;
        }
    }

    void Awake()
    {
        // When the GameManagers object is present, the manager's global time scale is used;
        // without it, as when a level runs on its own, time runs at normal speed.
        if (GameObject.Find("GameManagers") != null)
        {
            Time.timeScale = GameManager.I.globalTimeScale;
        }
        else
        {
            Time.timeScale = 1;
        }

        // Spawn indexes playerCars and SpawnOtherCarDelayed indexes otherCars, so both must be set
        // before Start runs.
        playerCars = VehicleList.Instance.playerCars;
        otherCars = VehicleList.Instance.multiplayerCars;
    }

    // Use this for initialization
    void Start()
    {
        // Big-vehicle modes save their choice under a separate key; if a key was never saved,
        // GetInt returns 0 and the first car is used.
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
        {
            currentCarIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarBigIndex");
        }
        else
        {
            currentCarIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
        }

        // With overrideMultiplayer set, no opponent is spawned and the start point is not shifted
        // in Spawn or SpawnMultiplayer.
        if(GameManager.I.overrideMultiplayer)
        {
            multiplayerEnabled = false;
        }

        // Matches level objects by name against the current level name; if several match, the last
        // one wins, and if none match, startingPosition keeps its Inspector value.
        foreach (GameObject go in SimpleLevelManager.I.levels)
        {
            if (go.name.ToString() == SimulatorManager.I.currentLevelName.ToString())
            {
                Debug.Log(go.name);
                startingPosition = go.gameObject.transform.Find("Start/" + "StartingPosition").transform;
            }
        }

        carCamera = FindObjectOfType<VehicleCamera>();

        // When networking is on, nothing is spawned here and only the index is passed on; the
        // local path runs when networking is off or when no crash manager exists.
        if(PhotonCrashManager.Instance)
        {
            if(PhotonCrashManager.Instance.isMultiplayerEnabled)
            {
                PhotonCrashManager.Instance.SetCarIndex(currentCarIndex);
            }
            else
            {
                Spawn(currentCarIndex);
            }
            
        }
        else
        {
            Spawn(currentCarIndex);
        }
    }

    private void Spawn(int carIndex)
    {
        // Moves the shared start point 2.5 units along world z, forward with spawnAtOffset and
        // back without it. Because the transform itself moves, a second call would move it again.
        if(!GameManager.I.overrideMultiplayer)
        {
            if (spawnAtOffset)
            {
                startingPosition.transform.position = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y, startingPosition.transform.position.z + 2.5f);
            }
            else
            {
                startingPosition.transform.position = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y, startingPosition.transform.position.z - 2.5f);
            }
        }
        

        string getVehicleType = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");

        bool isTDMSelected = PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "mechMode") ? true : false;

        // Only tank and big modes use carIndex to pick a prefab; mech mode always spawns the
        // single playerMech. Mech and big vehicles appear 2 units above the start point.
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode)
        {
            Debug.Log("Staring tank mode...");
            playerCar = Instantiate(VehicleList.Instance.playerTanks[carIndex], startingPosition.transform.position, startingPosition.transform.rotation) as GameObject;
        }
        else if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode)
        {
            Debug.Log("Staring mech mode...");
            Vector3 spawnPos = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y + 2, startingPosition.transform.position.z);
            playerCar = Instantiate(VehicleList.Instance.playerMech, spawnPos, startingPosition.transform.rotation) as GameObject;
        }
        else if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
        {
            Debug.Log("Staring one BIG mode...");
            Vector3 spawnPos = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y + 2, startingPosition.transform.position.z);
            playerCar = Instantiate(VehicleList.Instance.bigPlayerCars[carIndex], spawnPos, startingPosition.transform.rotation) as GameObject;
        }
        else
        {
            Debug.Log("No mech no tank");
            playerCar = Instantiate(playerCars[carIndex], startingPosition.transform.position, startingPosition.transform.rotation) as GameObject;
        }

        // Camera targets are found by tag anywhere in the scene, not under playerCar, so they rely
        // on the tagged objects that exist when this runs.
        cameraObject.target = GameObject.FindGameObjectWithTag("CamTargetCOM").transform;
        cameraObject.targetFixedPosition = GameObject.FindGameObjectWithTag("FPView").transform;

        if (GameObject.Find("GameManagers") != null)
        {
            GameManager.I.playerObject = playerCar;
            GameManager.I.lastCheckpointSpawnPoint = startingPosition.transform;
            // With the gearbox off, the gearbox UI is hidden, and a car with standard input
            // switches to continuous forward and reverse.
            if (!GameManager.I.useGearbox)
            {
                GearBoxUI.I.gearboxButton.gameObject.SetActive(false);
                GearBoxUI.I.gameObject.SetActive(false);
                if (playerCar.GetComponent<VehicleStandardInput>())
                {
                    playerCar.GetComponent<VehicleStandardInput>().continuousForwardAndReverse = true;
                }
            }


        }

        if (multiplayerEnabled)
        {
            // Range is 0 to Length*9-1, and integer division by 9 maps each block of nine values
            // to one car. For example, with 3 cars the roll is 0 to 26, and 26 / 9 = 2, the last
            // index. Each car gets equal odds.
            int randomMPCar = Random.Range(0, otherCars.Length * 9);
            int getMPIndex = Mathf.FloorToInt(randomMPCar / 9);
            SpawnOtherCarByIndex(getMPIndex);
        }

        // With a synchronized start, the car is held on the brake.
        if (GameManager.I.syncStart)
        {
            GameManager.I.brakeOnStart = true;
        }

    }

    /// <summary>
    /// Photon calls this when the object is network-instantiated, so network spawns get the same
    /// brake-on-start rule as Spawn.
    /// </summary>
    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        if (GameManager.I.syncStart)
        {
            GameManager.I.brakeOnStart = true;
        }
    }

    //Multiplayer Car Spawn
    public void SpawnMultiplayer(int carIndex)
    {
        // Same 2.5 unit shift of the shared start point as in Spawn.
        if (!GameManager.I.overrideMultiplayer)
        {
            if (spawnAtOffset)
            {
                startingPosition.transform.position = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y, startingPosition.transform.position.z + 2.5f);
            }
            else
            {
                startingPosition.transform.position = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y, startingPosition.transform.position.z - 2.5f);
            }
        }

        string getVehicleType = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");

        bool isTDMSelected = PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "mechMode") ? true : false;

        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode)
        {
            Debug.Log("Staring tank mode...");
            // Photon creates the vehicle from the prefab's name, in group 0. Unlike Spawn, the
            // default branch takes from multiplayerCars instead of playerCars.
            playerCar = PhotonNetwork.Instantiate(VehicleList.Instance.playerTanks[carIndex].name, startingPosition.transform.position, startingPosition.transform.rotation, 0);
        }
        else if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode)
        {
            Debug.Log("Staring mech mode...");
            Vector3 spawnPos = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y + 2, startingPosition.transform.position.z);
            playerCar = PhotonNetwork.Instantiate(VehicleList.Instance.playerMech.name, spawnPos, startingPosition.transform.rotation, 0);
        }
        else if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
        {
            Debug.Log("Staring one BIG mode...");
            Vector3 spawnPos = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y + 2, startingPosition.transform.position.z);
            playerCar = PhotonNetwork.Instantiate(VehicleList.Instance.bigPlayerCars[carIndex].name, spawnPos, startingPosition.transform.rotation, 0);
        }
        else
        {
            Debug.Log("No mech no tank");
            playerCar = PhotonNetwork.Instantiate(VehicleList.Instance.multiplayerCars[carIndex].name, startingPosition.transform.position, startingPosition.transform.rotation, 0);
        }

        // Camera targets come from the spawned car itself, its VehicleController's centre of mass
        // and its own FPView child, not from a scene-wide tag search.
        cameraObject.target = playerCar.GetComponent<VehicleController>().centerOfMass;
        cameraObject.targetFixedPosition = playerCar.transform.Find("FPView").transform;

        if (GameObject.Find("GameManagers") != null)
        {
            GameManager.I.playerObject = playerCar;
            GameManager.I.lastCheckpointSpawnPoint = startingPosition.transform;
            if (!GameManager.I.useGearbox)
            {
                GearBoxUI.I.gearboxButton.gameObject.SetActive(false);
                GearBoxUI.I.gameObject.SetActive(false);
                if (playerCar.GetComponent<VehicleStandardInput>())
                {
                    playerCar.GetComponent<VehicleStandardInput>().continuousForwardAndReverse = true;
                }
            }
        }

        // Unlike Start, this line does not check that PhotonCrashManager.Instance exists before
        // using it.
        PhotonCrashManager.Instance.isPlayerSpawned = true;

    }

    /// <summary>
    /// The opponent is created 0.05 seconds later by a coroutine, after the player's shift of the
    /// start point has been applied.
    /// </summary>
    public void SpawnOtherCarByIndex(int carIndex)
    {
        StartCoroutine(SpawnOtherCarDelayed(carIndex));
    }

    IEnumerator SpawnOtherCarDelayed(int carIndex)
    {
        yield return new WaitForSeconds(.05f);
        // The opponent shift is 5 units, opposite to the player's 2.5. With spawnAtOffset, the
        // player stands at +2.5 and the opponent at +2.5-5 = -2.5 from the original point; without
        // it, the signs swap. Either way the two cars stand 5 units apart.
        if (!GameManager.I.overrideMultiplayer)
        {
            if (spawnAtOffset)
            {
                startingPosition.transform.position = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y, startingPosition.transform.position.z - 5f);
            }
            else
            {
                startingPosition.transform.position = new Vector3(startingPosition.transform.position.x, startingPosition.transform.position.y, startingPosition.transform.position.z + 5f);
            }
        }
        
        // A plain local Instantiate, not a network one, and then the car is registered with both
        // MP_GameManager and GameManager.
        otherCar = Instantiate(otherCars[carIndex], startingPosition.transform.position, startingPosition.transform.rotation) as GameObject;

        mp.otherPlayerCar = otherCar;
        mp.opController = otherCar.GetComponent<s_Waypoints_MP>();
        GameManager.I.opponentObject = otherCar;
    }
}
