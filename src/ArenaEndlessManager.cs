/*
 * Runs one arena round of the player against spawned AI vehicles. Start reads the active mode from
 * ModeManager to set the survival, special (tank or mech hunt) and tank-run flags, the labels and
 * the camera, loads the opponent cap and spawn delay from PlayerPrefs, and schedules repeating
 * SpawnThings and CleanUpOpponents calls. Each spawn picks a spawn point and a prefab near the
 * player's car index, activates it after half the spawn delay and registers it with the minimap.
 * Damage and kill callbacks add to roundScore, scaled by rewardFactorIncrease, and refresh the
 * cash label, while Update watches the player's health and ends the game once the car is wrecked.
 * Rewarded ads can double later cash or repair the player, with Time.timeScale held at 0 while the
 * refill popup is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ArenaEndlessManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance, which fills it on first access with FindObjectOfType whenever it
    /// is still null.
    /// </summary>
    private static ArenaEndlessManager _Instance;


    /// <summary>
    /// Assigned in PrepareValues from GameManager's player object, and only outside special modes;
    /// Update, OverridePlayerValues, the refill reward and WatchVideoForHealth all read it.
    /// </summary>
    public DamageManager player;
    public Slider playerSlider;
    /// <summary>
    /// Copied from the player's part count when the car uses detachable parts; the slider then
    /// shows this number minus the detached parts.
    /// </summary>
    public int totalPlayerParts;
    public GameObject notificationLabel;
    public GameObject repairLabel;

    /// <summary>
    /// When set, these three values go to the player's DamageManager half a second after Start,
    /// outside special modes only.
    /// </summary>
    public bool overridePlayerData;
    public float velocityAdd;
    public float looseAdd;
    public float breakAdd;

    /// <summary>
    /// Start turns both rigs off, then enables the hunt rig in special modes and the normal rig
    /// otherwise.
    /// </summary>
    [Header("Camera Configs")]
    public GameObject normalCamSettings;
    public GameObject huntCamSettings;

    /// <summary>
    /// Opponents currently counted in the arena; spawning is skipped while this equals
    /// maxOpponents. RegisterOpponent raises it and caps it at the maximum, and OpponentDied lowers
    /// it with a floor of 0.
    /// </summary>
    [Header("Total cars?")]
    public int totalOpponents;

    [Header("Score Varibles")]
    public int roundScore;

    [Header("Endless Variables")]
    public int maxOpponents = 3;
    public int specialModeMaxOpponents = 1;
    public Text oppCounterLabel;
    public Text dmgCounterLabel;
    /// <summary>
    /// Reset to 0 in Start and raised by OpponentDied, which also writes it into the counter label.
    /// </summary>
    public int deadOpponentCount;
    /// <summary>
    /// Parent of the spawn points; SpawnAndActivateDelayed rebuilds spawnPosition from its children
    /// on every call.
    /// </summary>
    public Transform spawnPositions;
    public Transform[] spawnPosition;

    [Header("Active opponents")]
    public List<GameObject> opponents = new List<GameObject>();
    /// <summary>
    /// Both arrays are rebuilt from objects tagged OtherPlayerCar by RegisterOpponent and
    /// CleanUpOpponents; the two arrays share indexes.
    /// </summary>
    public GameObject[] aiCars;
    public Transform[] aiTransforms;
    /// <summary>
    /// Copied from SceneVehicleSpawner at the end of Start and used as the centre of the window of
    /// opponent prefab indexes.
    /// </summary>
    private int currentCarIndex;
    /// <summary>
    /// Percent chance of a special enemy. The roll is (int)(Random.value * 100), which runs 0 to
    /// 100, and a roll at or below this value picks a special enemy, so 15 gives 16 winning rolls
    /// out of 101.
    /// </summary>
    public int bossSpawnChance = 15;

    [Header("Survival Variables")]
    public bool isSurvival;
    public bool overrideAIData;
    /// <summary>
    /// These five values go to each spawned opponent's DamageManager in survival rounds, but not in
    /// tank runs.
    /// </summary>
    public float velocityAddAI = 8;
    public float looseAddAI = 15;
    public float breakAddAI = 50;
    public float torqueAddAI = 350;
    public float antirollAddAI = 2500;
    public Text loadingTitleLabel;
    public Text loadingHowToLabel;
    /// <summary>
    /// Shown in the opponent counter label at Start in survival rounds.
    /// </summary>
    public int coinsCollectedCount;
    public int coinCashCollected;

    public string survivalLID;
    public string huntLID;
    /// <summary>
    /// Colour of the cash label while BlinkScore runs, and of the test-drive label after a hit.
    /// </summary>
    public Color scoreIncreaseColor = Color.green;
    //multipliers for balancing
    public float rewardFactorIncrease = 1;

    [Header("Special Variables")]
    public bool specialMode;
    public bool mechMode;
    /// <summary>
    /// Whole seconds read from PlayerPrefs. It is the repeat interval of SpawnThings, and each
    /// spawn waits half of it before activating the car; a tank run also waits the full delay after
    /// placing the tank.
    /// </summary>
    private int spawnDelay;
    public bool isTankRun;
    /// <summary>
    /// Keeps a tank run to a single AI tank for the life of this component.
    /// </summary>
    private bool isTankSpawned;


    //minimap
    public MiniMap miniMap;

    public GameObject bonusMoneyButton;
    public GameObject refilHealthButton;
    /// <summary>
    /// Set by ShowUnityRewardedAd before an ad is shown, then read by HandleShowResult to choose
    /// which reward to grant.
    /// </summary>
    private string currentAction;
    /// <summary>
    /// Never cleared here, so the refill popup is offered at most once while this component exists.
    /// </summary>
    private bool offeredRefillOnce;

    public static ArenaEndlessManager Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType<ArenaEndlessManager>();
            return _Instance;
        }
    }


    void Start()
    {



        // Copies the AI car prefab list, so the index window and the special-mode limit work on
        // opponents.Count.
        foreach (GameObject opp in VehicleList.Instance.aiCars)
        {
            opponents.Add(opp);
        }

        normalCamSettings.SetActive(false);
        huntCamSettings.SetActive(false);

        isTankRun = false;
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankRunMode)
        {
            isTankRun = true;
        }

        //special mode
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode)
        {
            // Mech mode counts as a special mode. The health slider and the bonus cash button are
            // hidden, and Update does not track health in special modes.
            mechMode = true;
            specialMode = true;
            overrideAIData = false;
            maxOpponents += specialModeMaxOpponents;
            playerSlider.transform.parent.gameObject.SetActive(false);
            bonusMoneyButton.gameObject.SetActive(false);

        }
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode)
        {
            specialMode = true;
            overrideAIData = false;
            maxOpponents += specialModeMaxOpponents;
            playerSlider.transform.parent.gameObject.SetActive(false);
            bonusMoneyButton.gameObject.SetActive(false);

        }
        // Tank run is a survival round (its coins, its labels and payout) with the AI tank added.
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.ArenaSurvival || isTankRun)
        {
            // Survival also turns on the AI overrides, which lead to the survival labels and the
            // coin spawn below.
            isSurvival = true;
            overrideAIData = true;
        }

        if (isSurvival && overrideAIData)
        {
            //endless mode activated
            oppCounterLabel.text = "Coins collected: " + coinsCollectedCount.ToString();

            if (isTankRun)
            {
                loadingTitleLabel.text = "TANK RUN READY";
                loadingHowToLabel.text = "In Tank run mode you are advised to avoid AI tank as it's out to get you. \n\nTo earn cash, collect as many coins in 5 minutes. \nAnd SURVIVE as long as you can!\n\nGood luck!";
            }
            else
            {
                loadingTitleLabel.text = "ARENA SURVIVAL READY";
                loadingHowToLabel.text = "In Arena Survival mode you are advised to avoid AI opponents as they're nearly indestructible and lot more aggressive. \n\nTo earn cash, collect as many coins in 5 minutes. \nAnd SURVIVE as long as you can!\n\nGood luck!";
            }

            // Needs a PowerUpManager on this same GameObject.
            gameObject.GetComponent<PowerUpManager>().SpawnCoins();
        }

        if (!isSurvival)
        {
            oppCounterLabel.text = "Opponents crushed: " + deadOpponentCount.ToString();
        }

        if (specialMode)
        {
            //set loading level values.	

            oppCounterLabel.text = "Opponents crushed: " + deadOpponentCount.ToString();

            if (mechMode)
            {
                loadingTitleLabel.text = "MECH HUNT READY";
                loadingHowToLabel.text = "In Mech Hunt Mode you are indestructible.\nChase down opponents and shoot them down. \n\nYou earn some cash per shot and leaderboard is enabled.\nCrash as many cars possible in 5 minutes.\n\nGood luck!";
            }
            else
            {
                loadingTitleLabel.text = "TANK HUNT READY";
                loadingHowToLabel.text = "In Tank Hunt Mode you are indestructible.\nChase down opponents and shoot them down. \n\nYou earn some cash per shot and leaderboard is enabled.\nCrash as many cars possible in 5 minutes.\n\nGood luck!";
            }


        }

        //show cash label
        dmgCounterLabel.text = "Cash Earned: $0";

        // In a test drive the cash label becomes a green "TEST DRIVE". The later cash methods keep
        // this text, except CashOnImpact, which always writes the cash amount.
        if (GameManager.I.isTestDrive)
        {
            dmgCounterLabel.color = Color.green;
            dmgCounterLabel.text = "TEST DRIVE";

        }
        //coroutine to determine player value. Timeout not needed as player should always be in lobby. Option implemented in PhotonCrashManager
        StartCoroutine(PrepareValues());

        //coroutine to override player values
        if (!specialMode)
        {
            // The player overrides are skipped in special modes, where PrepareValues does not
            // assign player either.
            StartCoroutine(OverridePlayerValues());
        }


        //set opp count
        deadOpponentCount = 0;
        // First cleanup after 3 s, then one every 3 s, so aiCars lags deaths by up to that long
        // unless AI_Died runs a cleanup first.
        InvokeRepeating("CleanUpOpponents", 3, 3);

        int tempMax = 0;
        spawnDelay = 0;

        // Picks the PlayerPrefs key suffix Car, Tank or Survival. Special mode is checked before
        // survival, and the prefix comes from VehicleList.
        if (!specialMode && !isSurvival)
        {
            tempMax = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsCar");
            spawnDelay = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayCar");
        }
        else if (specialMode)
        {
            tempMax = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsTank");
            spawnDelay = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayTank");
        }
        else if (isSurvival)
        {
            tempMax = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsSurvival");
            spawnDelay = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelaySurvival");
        }

        maxOpponents = tempMax;


        // Stored as a float because InvokeRepeating takes a float interval.
        float fTempSpawnDelay = spawnDelay;


        // Hunt modes spawn their first opponent after 5 s and other modes after 10 s, with each
        // later spawn one spawnDelay apart.
        if (specialMode)
        {
            //tank level
            InvokeRepeating("SpawnThings", 5, fTempSpawnDelay);
            huntCamSettings.SetActive(true);
            // The camera follows a tagged object in the scene, Turret for tank hunts and
            // CamTargetCOM for mech hunts, so the scene needs an object with that tag.
            var cameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EVP.VehicleCameraController>();

            //mech , COM 
            if (!mechMode)
            {
                cameraController.target = GameObject.FindGameObjectWithTag("Turret").transform;
            }

            if (mechMode)
            {
                cameraController.target = GameObject.FindGameObjectWithTag("CamTargetCOM").transform;
            }
        }
        else
        {
            //car
            InvokeRepeating("SpawnThings", 10, fTempSpawnDelay);
            normalCamSettings.SetActive(true);

        }

        // Set at the end of Start, which is still at least 5 s before the first spawn reads it.
        currentCarIndex = SceneVehicleSpawner.Instance.currentCarIndex;

    }

    /// <summary>
    /// InvokeRepeating calls methods by name, so this wrapper starts a new, independent spawn
    /// coroutine on each tick.
    /// </summary>
    void SpawnThings()
    {
        StartCoroutine(SpawnAndActivateDelayed());
    }

    IEnumerator SpawnAndActivateDelayed()
    {
        // Rebuilt on each call, so it follows the current children in hierarchy order.
        spawnPosition = new Transform[spawnPositions.childCount];
        int i = 0;
        foreach (Transform t in spawnPositions)
        {
            spawnPosition[i] = t;
            i++;
        }

        // This coroutine does not change totalOpponents; the count rises through RegisterOpponent.
        if (totalOpponents != maxOpponents)
        {

            // Random.Range with int arguments excludes the upper bound, so any spawn child can be
            // picked.
            int positionIndex = Random.Range(0, spawnPositions.childCount);

            //spawn tanks GameObject tankEnemy
            if (isTankRun && !isTankSpawned)
            {
                // The tank's position is rolled separately from positionIndex, so it can share a
                // spawn point with the next car.
                int posIndex = Random.Range(0, spawnPositions.childCount);

                GameObject tankEnemy = (GameObject)Instantiate(VehicleList.Instance.aiTankEnemy, spawnPosition[posIndex].transform.position, spawnPosition[posIndex].transform.rotation);
                isTankSpawned = true;
                StartCoroutine(TankOpponentReadyNotif());
                // The car spawn in this same call waits the full delay after the tank alert.
                yield return new WaitForSeconds(spawnDelay);
            }


            //this removes the reasons for early cars and late cars where late cars are too fast for low performance cars. So the late cars are ruled off, and eary cars gain a chance at end	 
            int carIndex = 0;
            int maxIndex = 0;
            int minIndex = 0;
            // With int arguments Random.Range excludes the maximum, so the window covers
            // currentCarIndex - 2 up to currentCarIndex + 1 before clamping.
            maxIndex = currentCarIndex + 2;
            minIndex = currentCarIndex - 2;
            GameObject opponentCar = null;

            //check for big cars or reg car : BigVehicleMode
            if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode)
            {
                // At the top end the whole big-car list becomes eligible. For example, index 6
                // with 5 big cars gives max 8, which is clamped to 5 with min 0, so picks run 0 to
                // 4. Otherwise, index 1 gives min -1, raised to 0, and max 3, so picks run 0 to 2.
                if (maxIndex >= VehicleList.Instance.bigAiCars.Length)
                {
                    maxIndex = VehicleList.Instance.bigAiCars.Length;
                    minIndex = 0;
                }
                minIndex = Mathf.Max(minIndex, 0);
                carIndex = Random.Range(minIndex, maxIndex);
                opponentCar = (GameObject)Instantiate(VehicleList.Instance.bigAiCars[carIndex], spawnPosition[positionIndex].transform.position, spawnPosition[positionIndex].transform.rotation);
            }
            else
            {

                //std list
                if (maxIndex >= opponents.Count)
                {
                    maxIndex = opponents.Count;
                    minIndex = maxIndex - 8;
                }

                // For low indexes the window becomes the first four prefabs. For example, index 1
                // gives min -1, so the window becomes 0 to 3.
                if (minIndex <= 0)
                {
                    minIndex = 0;
                    maxIndex = minIndex + 4;
                }

                //special case. limitations to list reduction
                if (specialMode)
                {
                    // Hunt modes keep the lower bound but open the window up to the end of the
                    // list.
                    maxIndex = opponents.Count;
                }

                carIndex = Random.Range(minIndex, maxIndex);


                //boss spawn chance
                int bossEnemySpawnChance = (int)(Random.value * 100);
                // A special enemy replaces the regular pick, chosen uniformly from
                // VehicleList.specialEnemies.
                if (bossEnemySpawnChance <= bossSpawnChance)
                {
                    int bossCarIndex = Random.Range(0, VehicleList.Instance.specialEnemies.Length);
                    opponentCar = (GameObject)Instantiate(VehicleList.Instance.specialEnemies[bossCarIndex], spawnPosition[positionIndex].transform.position, spawnPosition[positionIndex].transform.rotation);
                }
                else
                {
                    opponentCar = (GameObject)Instantiate(opponents[carIndex], spawnPosition[positionIndex].transform.position, spawnPosition[positionIndex].transform.rotation);

                }
            }

            float sDelay = spawnDelay;
            // The car is activated after half the delay; for example, a delay of 8 gives 4 s.
            yield return new WaitForSeconds(sDelay / 2);

            opponentCar.SetActive(true);
            // Registered only after activation, so the minimap receives an active object.
            miniMap.RegisterNewMiniMapBlip(opponentCar);

            //survival mode		
            if (isSurvival && overrideAIData && !isTankRun)
            {
                // Survival buffs are applied half a second later by OverrideAIValues; tank runs
                // skip them.
                StartCoroutine(OverrideAIValues(opponentCar));
            }


            if (!isTankRun)
            {
                // The notification shows for 1 s on the shared label, replacing any text already
                // on it.
                StartCoroutine(OpponentReadyNotif());
            }
        }
    }


    /// <summary>
    /// Called when an opponent enters the arena. It raises the count, caps it at maxOpponents, and
    /// rebuilds aiCars and aiTransforms from every tagged car, dead ones included, until the next
    /// CleanUpOpponents.
    /// </summary>
    public void RegisterOpponent()
    {
        totalOpponents++;
        if (totalOpponents >= maxOpponents)
        {
            totalOpponents = maxOpponents;
        }


        //Start cleanUp.			
        GameObject[] allCars = GameObject.FindGameObjectsWithTag("OtherPlayerCar");
        aiCars = new GameObject[allCars.Length];
        aiTransforms = new Transform[allCars.Length];

        int i = 0;
        foreach (GameObject car in allCars)
        {
            aiCars[i] = car;
            aiTransforms[i] = car.transform;
            i++;
        }
        //End cleanUp. 

    }

    /// <summary>
    /// Keeps only tagged cars that have a DamageManager and are not dead. The first pass counts
    /// them, and the second fills arrays of exactly that size, so cars without a DamageManager are
    /// left out entirely.
    /// </summary>
    public void CleanUpOpponents()
    {
        //Start cleanUp.		
        GameObject[] allCars = GameObject.FindGameObjectsWithTag("OtherPlayerCar");


        //clean-up methods
        aiCars = new GameObject[allCars.Length];
        aiTransforms = new Transform[allCars.Length];

        int i = 0;
        int aliveCnt = 0;
        foreach (GameObject car in allCars)
        {
            aiCars[i] = car;
            aiTransforms[i] = car.transform;

            //search alives
            if (car.GetComponent<DamageManager>() != null)
            {
                //count alive only
                if (car.GetComponent<DamageManager>().isDead == false)
                {
                    aliveCnt++;
                }
            }
            i++;
        }

        // Sized to the alive count, so j never passes the array end during the second pass.
        aiCars = new GameObject[aliveCnt];
        aiTransforms = new Transform[aliveCnt];

        int j = 0;
        foreach (GameObject car in allCars)
        {
            //count alive only

            if (car.GetComponent<DamageManager>())
            {
                if (car.GetComponent<DamageManager>().isDead == false)
                {
                    aiCars[j] = car;
                    aiTransforms[j] = car.transform;
                    j++;
                }
            }

        }
        //End cleanUp.

    }

    /// <summary>
    /// Both notification coroutines share notificationLabel, so a newer message replaces an older
    /// one, and the older coroutine's hide can end the newer display early.
    /// </summary>
    IEnumerator OpponentReadyNotif()
    {
        notificationLabel.gameObject.GetComponentInChildren<Text>().text = "Next opponent ready!";
        notificationLabel.SetActive(true);
        yield return new WaitForSeconds(1f);
        notificationLabel.SetActive(false);
    }

    IEnumerator TankOpponentReadyNotif()
    {
        notificationLabel.gameObject.GetComponentInChildren<Text>().text = "!!!TANK ALERT!!!";
        notificationLabel.SetActive(true);
        yield return new WaitForSeconds(1f);
        notificationLabel.SetActive(false);
    }


    /// <summary>
    /// Runs once after 0.5 s; if player is not assigned by then, no override is applied and none is
    /// retried.
    /// </summary>
    IEnumerator OverridePlayerValues()
    {
        yield return new WaitForSeconds(0.5f);

        if (overridePlayerData && player)
        {
            player.GetComponent<DamageManager>().OverridePlayerValues(velocityAdd, looseAdd, breakAdd);
        }
    }


    IEnumerator OverrideAIValues(GameObject carAI)
    {
        yield return new WaitForSeconds(0.5f);
        // Requires a DamageManager on the spawned car.
        carAI.GetComponent<DamageManager>().OverrideAIValues(velocityAddAI, looseAddAI, breakAddAI, torqueAddAI, antirollAddAI);
    }


    /// <summary>
    /// When PhotonCrashManager exists, it polls every 0.33 s until the player has spawned;
    /// otherwise it waits 0.33 s once. It then sizes the health slider, using the part count for
    /// detachable cars and maxDamage for deformable ones, and starts it full.
    /// </summary>
    IEnumerator PrepareValues()
    {
        if (PhotonCrashManager.Instance)
        {
            while (!PhotonCrashManager.Instance.isPlayerSpawned)
            {
                yield return new WaitForSeconds(0.33f);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.33f);

        }

        //special exception
        if (!specialMode)
        {
            //get actual valeus.
            player = GameManager.I.playerObject.GetComponent<DamageManager>();

            if (player)
            {

                //detachable parts
                if (!player.useDeform)
                {
                    totalPlayerParts = player.totalParts;
                    playerSlider.maxValue = totalPlayerParts;
                    playerSlider.value = totalPlayerParts;
                }

                //deformable parts
                if (player.useDeform)
                {
                    playerSlider.maxValue = player.maxDamage;
                    playerSlider.value = player.maxDamage;
                }
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        //special exception - works in both:
        if (!mechMode && Time.timeSinceLevelLoad > 1)
        {
            //detachable variation
            if (GameManager.I.inGame)
            {
                // Update reads player, which PrepareValues assigns at least 0.33 s after Start;
                // the 1 s guard and the inGame check gate this.
                if (GameManager.I.inGame && !specialMode)
                {
                    if (!player.useDeform)
                    {
                        // The slider shows the parts still attached.
                        playerSlider.value = totalPlayerParts - player.detachedParts;

                        //stop game on full damage."end" caar
                        if (player.detachedParts > player.totalParts - 2 && !specialMode)
                        {
                            StartCoroutine(EndGameDelay());
                            GameManager.I.inGame = false;
                        }
                    }

                    //deformable variation
                    if (!specialMode && GameManager.I.inGame && player.useDeform)
                    {
                        // The slider shows the remaining health, and the round ends when
                        // currentDamage reaches maxDamage.
                        playerSlider.value = player.maxDamage - player.currentDamage;
                        if (player.currentDamage >= player.maxDamage && !specialMode)
                        {
                            StartCoroutine(EndGameDelay());
                            GameManager.I.inGame = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the game-over sequence: an explosion and a message for 1 s, then fire parented to the
    /// player so it follows the wreck, then 2 s more before the explosion is removed and
    /// GameManager ends the round with "Fail". The fire stays on the player.
    /// </summary>
    IEnumerator EndGameDelay()
    {
        //add explosion here
        GameObject exp = (GameObject)Instantiate(VehicleList.Instance.playerExplosion, player.transform.position, Quaternion.identity);

        notificationLabel.gameObject.GetComponentInChildren<Text>().text = "Player crushed. Game over.";
        notificationLabel.SetActive(true);
        yield return new WaitForSeconds(1f);

        GameObject fire = (GameObject)Instantiate(VehicleList.Instance.playerFire, player.transform.position, Quaternion.identity);
        fire.transform.parent = player.transform;

        notificationLabel.SetActive(false);
        yield return new WaitForSeconds(2f);

        Destroy(exp);

        GameManager.I.EndGame("Fail");
    }


    //fired from collidingManager
    public void AI_Died(GameObject g)
    {
        // In hunt modes a kill pays Random.Range(45, 75), so 45 to 74, times the factor; at factor
        // 2 that gives 90 to 148.
        if (specialMode)
        {
            roundScore += (int)(Random.Range(45, 75) * rewardFactorIncrease);
            notificationLabel.gameObject.GetComponentInChildren<Text>().text = "Opponent crushed!!!";

            if (GameManager.I.isTestDrive)
            {
                dmgCounterLabel.color = Color.green;
                dmgCounterLabel.text = "TEST DRIVE";

            }
            else
            {
                dmgCounterLabel.text = "Cash Earned: $" + roundScore.ToString();
            }
        }
        else
        {
            // The text is set here but shown by OpponentDied, and only while inGame.
            notificationLabel.gameObject.GetComponentInChildren<Text>().text = "Opponent crushed!!! Time added!";
            // Outside hunt modes a kill pays a flat 100 times the factor and adds 10 s to the
            // round timer.
            roundScore += (int)(100 * rewardFactorIncrease);

            if (GameManager.I.isTestDrive)
            {
                dmgCounterLabel.color = Color.green;
                dmgCounterLabel.text = "TEST DRIVE";

            }
            else
            {
                dmgCounterLabel.text = "Cash Earned: $" + roundScore.ToString();
            }
            TimeManager.I.timeToComplete += 10;

            // Random.Range(1, 100) yields 1 to 99, so slow motion fires on 67 to 99, which is 33
            // of 99 rolls, or one in three.
            int sloMoChance = Random.Range(1, 100);
            if (sloMoChance > 66)
            {
                GameManager.I.SendMessage("SloMo", g, SendMessageOptions.DontRequireReceiver);
            }

            // A health drop happens on rolls 1 to 24, which is 24 of 99.
            int healthDropChance = Random.Range(1, 100);
            if (healthDropChance < 25)
            {
                //health drop
                SimulatorManager.I.gameObject.GetComponent<PowerUpManager>().DropHealth(g.transform);
            }
        }

        if (MissionManager.Instance)
        {
            MissionManager.Instance.UpdateActiveMissions(GameMission.Type.DestroyOpponents, 1);
        }



        DamageManager dm = g.GetComponent<DamageManager>();
        // Puts every part back under the car's own transform.
        foreach (GameObject part in dm.parts)
        {
            part.transform.SetParent(dm.gameObject.transform);
        }

        if (g.GetComponent<BlobFollow>())
        {
            // The blob goes under the car with its rotation zeroed.
            g.GetComponent<BlobFollow>().blob.transform.parent = g.transform;
            g.GetComponent<BlobFollow>().blob.transform.eulerAngles = Vector3.zero;
        }

        if (g.GetComponent<VehicleBotInput>())
        {
            // Clearing the target stops the dead bot from keeping its current target.
            g.GetComponent<VehicleBotInput>().currentTarget = null;
        }

        // Cleaning up now removes the dead car from aiCars without waiting for the 3 s tick.
        CleanUpOpponents();
        StartCoroutine(OpponentDied());


        AchievementsManager.Instance.HandleAchievement("Kills", 0);
    }

    IEnumerator OpponentDied()
    {

        // When the round is no longer running, nothing here changes, including totalOpponents and
        // the counter.
        if (GameManager.I.inGame)
        {
            notificationLabel.SetActive(true);
            SoundEffects(MenuHandlerGameplay.Instance.blastSFX);
            yield return new WaitForSeconds(1f);
            notificationLabel.SetActive(false);
            // The cap frees a slot 1 s after the kill, so the next spawn tick can fill it.
            totalOpponents--;
            if (totalOpponents <= 0)
            {
                totalOpponents = 0;
            }
            deadOpponentCount++;

            oppCounterLabel.text = "Opponents crushed: " + deadOpponentCount.ToString();

            yield return new WaitForSeconds(2f);

            if (!specialMode)
            {
                // Outside hunt modes, the player gets a repair 2 s after each kill.
                GameManager.I.playerObject.GetComponent<EVP.VehicleDamage>().RepairReset(2);
                repairLabel.gameObject.GetComponentInChildren<Text>().text = "Repairing...";
                repairLabel.SetActive(true);
                yield return new WaitForSeconds(1f);
                repairLabel.SetActive(false);
            }

            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// Hunt modes earn nothing here. The division is integer division before the factor, so a part
    /// value of 37 gives 37 / 8 = 4, times 2 = 8, and values below the divisor add 0.
    /// </summary>
    public void AddCashForPartDeducted( int partValue)
    {
        if (specialMode)
        {
        }
        else
        {
            if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
            {
                roundScore += (int)(partValue / 8 * rewardFactorIncrease);
            }
            else
            {
                roundScore += (int)(partValue / 5 * rewardFactorIncrease);
            }

            if (GameManager.I.isTestDrive)
            {
                dmgCounterLabel.color = Color.green;
                dmgCounterLabel.text = "TEST DRIVE";
            }
            else
            {
                dmgCounterLabel.text = "Cash Earned: $" + roundScore.ToString();

                StartCoroutine(BlinkScore());
            }

        }
    }

    public void AddCashUponHit(int partValue)
    {
        // Unlike AddCashForPartDeducted, this also pays in hunt modes. Integer division again runs
        // first; for example, 40 / 16 = 2.
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
        {
            roundScore += (int)(partValue / 10 * rewardFactorIncrease);
        }
        else
        {
            roundScore += (int)(partValue / 16 * rewardFactorIncrease);
        }

        if (GameManager.I.isTestDrive)
        {
            dmgCounterLabel.color = scoreIncreaseColor;
            dmgCounterLabel.text = "TEST DRIVE";
        }
        else
        {
            dmgCounterLabel.text = "Cash Earned: $" + roundScore.ToString();

            StartCoroutine(BlinkScore());
        }
    }

    /// <summary>
    /// Always ends on white, whatever colour the label had before.
    /// </summary>
    IEnumerator BlinkScore()
    {
        dmgCounterLabel.color = scoreIncreaseColor;
        yield return new WaitForSeconds(0.5f);
        dmgCounterLabel.color = Color.white;
    }


    void SoundEffects(AudioClip sfxClip)
    {
        // Creates a temporary non-positional AudioSource object that is destroyed after the clip's
        // length.
        GameObject clip = new GameObject(sfxClip.name);
        clip.AddComponent<AudioSource>();
        clip.transform.localPosition = Vector3.zero;
        clip.GetComponent<AudioSource>().spatialBlend = 0;
        clip.GetComponent<AudioSource>().volume = 1;
        clip.GetComponent<AudioSource>().clip = sfxClip;
        clip.GetComponent<AudioSource>().Play();
        Destroy(clip, sfxClip.length);
    }

    public void ShowDistanceLabel(float dist)
    {
        // The distance is rounded up before payment. For example, 37.2 becomes 38, and outside
        // BigVsSmall that pays 38 / 16 = 2 times the factor.
        AddCashUponHit(Mathf.CeilToInt(dist));
        StartCoroutine(DistanceDelayedDisplay(dist));
    }

    IEnumerator DistanceDelayedDisplay(float d)
    {
        yield return new WaitForSeconds(0.3f);
        // Shows the distance 0.3 s after the hit on repairLabel, formatted with "N0", which means
        // no decimals and with group separators.
        repairLabel.gameObject.GetComponentInChildren<Text>().text = d.ToString("N0") + "m hit!";
        repairLabel.SetActive(true);
        yield return new WaitForSeconds(1f);
        repairLabel.SetActive(false);
    }

    public void CashOnImpact(int amount)
    {

        // This adds cash even in special modes.
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
        {
            // There is no test-drive check here, so in a test drive the label switches back to the
            // cash amount.
            roundScore += (int)(amount / 16 * rewardFactorIncrease);
        }
        else
        {
            roundScore += (int)(amount / 24 * rewardFactorIncrease);
        }
        dmgCounterLabel.text = "Cash Earned: $" + roundScore.ToString();
        StartCoroutine(BlinkScore());
    }


    public void ShowUnityRewardedAd(GameObject g, string action)
    {
        // Only "bonusMoney" and "refillHealth" are recognised. The button and action are stored
        // first so HandleShowResult can reward them, and when the placement isn't ready, no ad is
        // shown and nothing else happens here.
        if (action == "bonusMoney")
        {
            currentAction = action;
            bonusMoneyButton = g;

            if (Advertisement.IsReady("rewardedVideoMoney"))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowResult;

                Advertisement.Show("rewardedVideoMoney", options);
            }
        }

        if (action == "refillHealth")
        {
            currentAction = action;
            refilHealthButton = g;

            if (Advertisement.IsReady("rewardedVideoHealth"))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowResult;

                Advertisement.Show("rewardedVideoHealth", options);
            }
        }
    }


    private void HandleShowResult(ShowResult result)
    {
        // Finished grants the reward chosen by currentAction. Skipped and Failed only restore
        // GameManager's time scale.
        switch (result)
        {

            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                Debug.Log("Rewarded finished for " + currentAction);


                if (currentAction == "bonusMoney")
                {
                    // The button is disabled and its Animator stopped; the first Text child, in
                    // hierarchy order, gets the message and every other Text child is cleared.
                    bonusMoneyButton.GetComponent<Button>().interactable = false;
                    bonusMoneyButton.GetComponent<Animator>().enabled = false;

                    Text[] buttonText = bonusMoneyButton.GetComponentsInChildren<Text>();
                    int i = 0;
                    foreach (Text b in buttonText)
                    {
                        //clear out
                        b.text = string.Empty;

                        //set first text
                        if (i == 0)
                        {
                            b.fontSize = 20;
                            b.text = ("YOU WILL NOW EARN DOUBLE CASH IN THIS BATTLE");
                        }

                        i++;
                    }
                    // Doubles every later payout, while cash already in roundScore stays as it is.
                    rewardFactorIncrease = 2;

                    SoundEffects(MenuHandlerGameplay.Instance.coinsSFX);
                    AnalyticsManager.I.OnMenuEnable("Watched video bonus money");

                }

                if (currentAction == "refillHealth")
                {
                    refilHealthButton.GetComponent<Button>().interactable = false;

                    //do work
                    GameManager.I.playerObject.GetComponent<EVP.VehicleDamage>().RepairReset(3);
                    // Resetting currentDamage to 0 refills the deformable health that Update
                    // checks.
                    player.currentDamage = 0;
                    player.smokeParticle.SetActive(false);
                    SoundEffects(MenuHandlerGameplay.Instance.batterySFX);

                    //close menu
                    MenuHandlerGameplay.Instance.refillPopup.SetActive(false);

                    // Restores the time scale that WatchVideoForHealth set to 0, then resets the
                    // car.
                    Time.timeScale = GameManager.I.globalTimeScale;
                    GameManager.I.ResetCarAtPosition();

                    AnalyticsManager.I.OnMenuEnable("Watched video refill health");
                }

                break;
            case ShowResult.Skipped:
                Time.timeScale = GameManager.I.globalTimeScale;
                Debug.Log("The ad was skipped before reaching the end.");
                // No reward should be given
                break;
            case ShowResult.Failed:
                Time.timeScale = GameManager.I.globalTimeScale;
                Debug.LogError("The ad failed to be shown.");
                // No reward should be given
                break;
        }
    }


    public void WatchVideoForHealth()
    {
        // Offered once per arena round to a player not yet wrecked (none in tank and mech hunts, where
        // the player is indestructible); time holds until the refill or "no thanks" restores it.
        if (!enabled || offeredRefillOnce || specialMode || !GameManager.I.inGame || player.currentDamage >= player.maxDamage)
            return;
        // Set before the popup opens, so any further call returns early, even while the popup is
        // still open.
        offeredRefillOnce = true;
        MenuHandlerGameplay.Instance.refillPopup.SetActive(true);
        Time.timeScale = 0;
    }

    public void VideoNoThanks()
    {
        // offeredRefillOnce stays true, so declining the refill means it isn't offered again.
        MenuHandlerGameplay.Instance.refillPopup.SetActive(false);
        Time.timeScale = GameManager.I.globalTimeScale;
        AnalyticsManager.I.OnMenuEnable("Watched video refill NO thanks");
    }

}
