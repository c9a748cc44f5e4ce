/*
 * Runs one gameplay session: it reads level data from PlayerPrefs, counts the level's
 * collectables, drives the start countdown and respawns, and settles the results when the session
 * ends. Start loads star thresholds and counts coins and rings, and sets up the HUD labels. During
 * play, DeductCoins, DeductRings and other callers can end the session through EndGame. EndGame
 * freezes the player, shows the win or game-over canvas, and starts EndGameDelayed, which writes
 * per-level, per-mode and leaderboard results. On a win, EndGame then works out stars, coins and
 * unlocks. Many of these steps read and write the same PlayerPrefs keys, each built from
 * VehicleList.Instance.getPrefsPrefix().
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds the session state as public fields so other code can read and set them; the code here
/// reaches the shared instance as GameManager.I.
/// </summary>
public class GameManager : ALRORIOSingleton<GameManager>
{
	[Header ("Global Variables")]
	public bool isTestDrive = false;
	/// <summary>
	/// The time scale that ResetTime restores after a slow-motion burst.
	/// </summary>
	public float globalTimeScale;
	public int globalTargetFrameRate;
	/// <summary>
	/// False from Start until SetPlayerReady sets it, and false again once EndGame runs.
	/// </summary>
	public bool inGame = false;
	/// <summary>
	/// When true, Start marks the opponent as ready and hides the race info label. A winning time
	/// goes to the time leaderboard, and checkpoint respawns use the exact spawn point with no
	/// offset.
	/// </summary>
	public bool overrideMultiplayer = false;
	/// <summary>
	/// When true, Update copies the elapsed time into playerTime every frame, and a fail submits
	/// the endless-time results.
	/// </summary>
	public bool sendScoreAtFail = false;
	public bool isFreeDrive = false;
	public bool isRace = false;
	public bool isSpeedParking = false;
	/// <summary>
	/// Start clears this at the beginning of every race.
	/// </summary>
	public bool canFinishRace = false;
	public bool isCrashMode = false;
	public bool isArenaMode = false;
	public bool isArenaEndless = false;

	[Header ("Arrow Off?")]
	public bool disableArrow = true;

	[Header ("Tank Variables")]
	public int tankHits = 0;
	/// <summary>
	/// Incremented by FireTankShell once for each shot, before the shot is fired.
	/// </summary>
	public int tankTotalFired = 0;

	[Header ("Reference Manager")]
	public GameObject playerObject;
	public GameObject opponentObject;
	public CollectableObjets collectableObjects;
	public PassableRings passableRings;
	/// <summary>
	/// Substrings matched against child object names in Start; a child counts as a coin, an energy
	/// object or a ring if its name contains the string.
	/// </summary>
	public string coinObjectString;
	public string energyObjectString;
	public string ringObjectString;
	public GameObject fadePanel;
	public GameObject mpObject;
	public ParkingSpot parkingSpot;
	public GameObject raceInfoStaticLabel;
	/// <summary>
	/// Start sets this material red and OnDisable sets it back to green.
	/// </summary>
	public Material parkingSportParticleMat;

	[Header ("Game Settings")]
	public bool collectCoinsForWin;
	public bool passRingsForWin;
	public bool useGearbox = true;

	[Header ("Cool Settings")]
	public bool useExplosions = false;
	public GameObject detonationPrefab;

	[Header ("Player Settings")]
	public float totalEnergy;
	public float maxImpactSpeed;

	[Header ("Score Settings")]
	public int startingScore;
	public int impactPenalty;
	public int minScoreToPass;

	[Header ("Cam Settings")]
	public EVP.VehicleCameraController vcc;

	[Header ("Sound Settings")]
	public AudioSource endOfLevelSound;

	[Header ("Debug Checkpoint")]
	public Transform lastCheckpointSpawnPoint;
	public int lastOpponentCheckpointIndex;
	public bool playerFinished;
	public bool opponentFinished;
	/// <summary>
	/// Latch that makes Update show the opponent-finished UI only once.
	/// </summary>
	public bool fireEndOnce;
	/// <summary>
	/// Captured in EndGame on a win, and refreshed every frame in endless and free-drive modes.
	/// </summary>
	public float playerTime;
	public float opponentTime;

	[Header ("Debug MP")]
	public bool originalStart = true;
	/// <summary>
	/// Update starts the countdown once playerReady, opponentReady and syncStart are all true, and
	/// firedStartOnce is still false.
	/// </summary>
	public bool playerReady;
	public bool opponentReady;
	public bool mpGameStart;
	public bool firedStartOnce;
	public bool playerRespawning;
	public bool opponentRespawning;
	public SemaphoreBar semaphore;
	[Header ("Debug MP Sync")]
	public bool syncStart;
	/// <summary>
	/// While true, Update forces full brake input on the player's vehicle; SemaphoreGO clears it at
	/// the end of the countdown.
	/// </summary>
	public bool brakeOnStart = true;

	[Header ("Debug Info Coins")]
	public int totalCoinObjectsInLevel = 0;
	public int totalCoinObjects = 0;

	[Header ("Debug Info Rings")]
	public int totalRingObjectsInLevel = 0;
	public int totalRingObjects = 0;

	[Header ("Debug Info Stars")]
	public int oneStarTime;
	public int twoStarsTime;
	public int threeStarsTime;

	public int oneStarScore;
	public int twoStarsScore;
	public int threeStarsScore;

	/// <summary>
	/// currentStars is the value saved before this session and newStars is computed at a win; only
	/// a higher newStars is saved or rewarded.
	/// </summary>
	public int currentStarsForThisLevel;
	public int newStarsForThisLevel;

	[Header ("Debug Info Other")]
	public int totalEnergyObjects = 0;
	/// <summary>
	/// Raised through AddScore. On a win it is passed to SetGameScore and shown by DisplayTotal.
	/// </summary>
	public int currentScore = 0;

	[Header ("Debug Info Score")]
	public int currentLevelScore;

	bool isSpecial;
	bool isSurvival;
	/// <summary>
	/// Chooses between RobotController.Shoot and the tank projectile in FireTankShell.
	/// </summary>
	bool isMech;

	/// <summary>
	/// Initialises the session. It needs VehicleList, ModeManager, SimulatorManager and
	/// MenuHandlerGameplay instances, and an object tagged ParkingSpot.
	/// </summary>
	void Start()
	{
		inGame = false;

		// Only the presence of the key matters, not its value.
		if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix () + "testDrive"))
		{
			isTestDrive = true;
		}

		if (isRace)
		{
			canFinishRace = false;
		}

		// Tank and mech modes use slower camera rotation damping and turn off velocity following;
		// every other mode follows velocity.
		if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode) 
		{
			isSpecial = true;
			vcc.smoothFollowSettings.rotationDamping = 2f;
			vcc.smoothFollowSettings.followVelocity = false;
		}
		else 
		{
			vcc.smoothFollowSettings.followVelocity = true;

			if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.ArenaSurvival)
			{
				isSurvival = true;
			}
		}

		if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode) 
		{
			isMech = true;
		}

		// Turns on the level timer only for tank and arena-survival modes.
		if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.ArenaSurvival) 
		{
			SimulatorManager.I.currentActiveLevel.GetComponent<LevelTime> ().isEnabled = true;
		}

		parkingSportParticleMat.color = Color.red;
		mpObject.GetComponent<GPGSActions> ().SendPositionUnreliable (true);

		Application.targetFrameRate = 60;

		currentLevelScore = startingScore;

		// Get level info from PlayerPrefs
		currentStarsForThisLevel = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + SimulatorManager.I.currentLevelName + "_currentLevelStars");

		// The stored format is three comma-separated integers for one, two and three stars;
		// "30,45,60" gives 30, 45 and 60. int.Parse throws if there are fewer than three parts or
		// a part is not an integer.
		string starTimesData = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "starTimesData_" + SimulatorManager.I.currentLevelName);
		if (starTimesData != string.Empty)
		{
			string[] starTimesArray = starTimesData.Split (',');
			oneStarTime = int.Parse (starTimesArray [0]);
			twoStarsTime = int.Parse (starTimesArray [1]);
			threeStarsTime = int.Parse (starTimesArray [2]);
		}
		else 
		{
			oneStarTime = 0;
			twoStarsTime = 0;
			threeStarsTime = 0;
		}

		string starScoreData = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "starScoreData_" + SimulatorManager.I.currentLevelName);
		if (starScoreData != string.Empty)
		{
			string [] starScoreArray = starScoreData.Split (',');
			oneStarScore = int.Parse (starScoreArray [0]);
			twoStarsScore = int.Parse (starScoreArray [1]);
			threeStarsScore = int.Parse (starScoreArray [2]);
		}
		else 
		{
			oneStarScore = 0;
			twoStarsScore = 0;
			threeStarsScore = 0;
		}

		// Get data for coins
		foreach (Transform obj in collectableObjects.transform) 
		{
			if (obj.gameObject.name.Contains (coinObjectString)) 
			{
				totalCoinObjects++;
				totalCoinObjectsInLevel++;
			}

			if (obj.gameObject.name.Contains (energyObjectString)) 
			{
				totalEnergyObjects++;
			}
		}

		// Get data for rings
		foreach (Transform obj in passableRings.transform)
		{
			if (obj.gameObject.name.Contains (ringObjectString))
			{
				totalRingObjects++;
				totalRingObjectsInLevel++;
			}
		}

        // With 5 coins the label starts as "0 / 5".
        if (collectCoinsForWin)
        {
			MenuHandlerGameplay.Instance.coinsNumberLabel.text = "0 / " + totalCoinObjectsInLevel.ToString ();
        }
        else 
        {
            MenuHandlerGameplay.Instance.coinsNumberLabel.transform.parent.gameObject.SetActive(false);
        }

		if (passRingsForWin)
		{
			MenuHandlerGameplay.Instance.ringsNumberLabel.text = "0 / " + totalRingObjectsInLevel.ToString ();
		}
		else
		{
			MenuHandlerGameplay.Instance.ringsNumberLabel.transform.parent.gameObject.SetActive(false);
		}

		// FindGameObjectWithTag returns null when no object has the tag, so the GetComponent call
		// then throws.
		parkingSpot = GameObject.FindGameObjectWithTag ("ParkingSpot").GetComponent<ParkingSpot> ();

		// Without a real opponent, marking it ready lets the countdown start on the player's
		// readiness alone.
		if (overrideMultiplayer) 
		{
			opponentReady = true;
			raceInfoStaticLabel.SetActive (false);
		}
	}

	/// <summary>
	/// Restores the material colour that Start changed.
	/// </summary>
	void OnDisable()
	{
		parkingSportParticleMat.color = Color.green;
	}

	// Prevents issue where we can get the wrong object gameObject
	IEnumerator assignPlayerDelayed()
	{
		// Waits a short delay before looking up the object tagged Player.
		yield return new WaitForSeconds (0.1f);

		playerObject = GameObject.FindGameObjectWithTag ("Player");
	}

	/// <summary>
	/// Counts one coin as collected and updates the counter; the collected number is worked out
	/// before the clamp. With 5 coins, the third call leaves 2 remaining and shows "3 / 5". When
	/// the remaining count reaches 0 the session ends as a win.
	/// </summary>
	public void DeductCoins()
	{
		totalCoinObjects--;

		int collectedCoins = 0;
		collectedCoins = totalCoinObjectsInLevel - totalCoinObjects;

		MenuHandlerGameplay.Instance.coinsNumberLabel.text = collectedCoins + " / " + totalCoinObjectsInLevel.ToString ();

		if (totalCoinObjects <= 0)
		{
			totalCoinObjects = 0;
		}

		if (totalCoinObjects == 0)
		{
			EndGame ("Win");
		}
	}

	/// <summary>
	/// Same as DeductCoins but for rings: with 4 rings, the fourth call shows "4 / 4" and calls
	/// EndGame("Win").
	/// </summary>
	public void DeductRings()
	{
		totalRingObjects--;

		int collectedRings = 0;
		collectedRings = totalRingObjectsInLevel - totalRingObjects;

		MenuHandlerGameplay.Instance.ringsNumberLabel.text = collectedRings + " / " + totalRingObjectsInLevel.ToString ();

		if (totalRingObjects <= 0)
		{
			totalRingObjects = 0;
		}

		if (totalRingObjects == 0)
		{
			EndGame ("Win");
		}
	}

	/// <summary>
	/// Adds to currentScore, which a win passes to SetGameScore and to DisplayTotal.
	/// </summary>
	public void AddScore (int amount)
	{
		currentScore += amount;
	}

	public Vector3 getCurrentPlayerTransformPosition(GameObject player)
	{
		return player.transform.position;
	}

	public Quaternion getCurrentPlayerTransformRotation(GameObject player)
	{
		return player.transform.rotation;
	}

	/// <summary>
	/// Ends the session with "Win" or any other status. The winning time is read first, so later
	/// frames don't change it. Both controller types are disabled so the player stops responding.
	/// The win or game-over canvas is shown, and EndGameDelayed runs as a coroutine.
	/// </summary>
	public void EndGame(string status)
	{
		if (status == "Win")
			playerTime = TimeManager.I.getTimePassed ();
		// DISABLE: CAR CONTROLLER
		if (playerObject.GetComponent<EVP.VehicleController> ())
			playerObject.GetComponent<EVP.VehicleController> ().enabled = false;

		if (playerObject.GetComponent<RobotController> ())
			playerObject.GetComponent<RobotController> ().enabled = false;

		MenuHandlerGameplay.Instance.EnableMenu (status == "Win" ? MenuHandlerGameplay.Instance.gamewinCanvas : MenuHandlerGameplay.Instance.gameoverCanvas);

		StartCoroutine (EndGameDelayed (status));
		AdManager.I.DisplayBanner ();

		inGame = false;
		// Order matters: ProcessStarsData sets newStarsForThisLevel, which SetGameScore reads.
		// currentStarsForThisLevel is not updated in memory, so SetGameScore still compares
		// against the value loaded in Start.
		if (status == "Win") 
		{
			ProcessStarsData ();
			SetGameScore (currentScore);
			SetUnlockedLevelCount ();
		}
	}

	IEnumerator FadeAndDisplayInterstitial()
	{
		MenuHandlerGameplay.Instance.fadeBG.SetActive (true);

		yield return new WaitForSeconds (0.3f);

		AdManager.I.DisplayInterstitial ();

		yield return new WaitForSeconds (0.2f);

		AdManager.I.DisplayBanner ();

		yield return new WaitForSeconds (0.5f);
	}

	/// <summary>
	/// The passOnce flag makes only the first win of a level raise the unlocked count. If the count
	/// is 4, the first win stores 5 and later wins of the same level leave it at 5.
	/// </summary>
	void SetUnlockedLevelCount()
	{
		int normalAlreadyPassed = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "passOnce_" + SimulatorManager.I.currentLevelName);

		if (normalAlreadyPassed == 0) 
		{
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "passOnce_" + SimulatorManager.I.currentLevelName, 1);
			int currentUnlocked = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "unlockedLevelCount");
			int newUnlocked = currentUnlocked + 1;

			Debug.Log ("Unlock count: " + newUnlocked);

			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "unlockedLevelCount", newUnlocked);
		}
	}

	/// <summary>
	/// Rewards only a star improvement, one coin per new star. With 1 star saved and 3 earned, the
	/// stored coins rise by 2; without an improvement nothing is written.
	/// </summary>
	public void SetGameScore(int currentScore)
	{
		int oldScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins");

		if (newStarsForThisLevel > currentStarsForThisLevel)
        {
            int modifiedRewardScore = (newStarsForThisLevel - currentStarsForThisLevel);
            int combinedScore = oldScore + modifiedRewardScore;
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", combinedScore);
		}
	}

	/// <summary>
	/// Records results by status and mode. Win handles the time or win leaderboards and arena wins,
	/// then freezes the scene. "Fail" handles loss counts, the endless, crash and arena-endless
	/// payouts, and achievements, then freezes the scene. Any other status does nothing here.
	/// </summary>
	IEnumerator EndGameDelayed(string status)
	{
		if (status == "Win") 
		{
			// if its a multiplayer game
			if (overrideMultiplayer &&
			    !isRace &&
			    !isSpeedParking &&
			    !isArenaMode) 
			{
				// The leaderboard gets the time in hundredths of a second, cut to an int: 42.37 s
				// is submitted as 4237.
				GPGSActions.I.SubmitScoreForLeaderboard (SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager> ().leaderboardID, (int) (playerTime * 100f));

				string currentLevel = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "SelectedLevelGameObjectName");
				// The level number is the last space-separated word of the selected name ("FreeDrive"
				// has only one).
				string[] result = currentLevel.Split(' ');
				string levelNum = result [result.Length - 1];

				// Win Data for this level
				string keyBestTime = VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_bestTime";
				PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesPlayed", PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesPlayed") + 1);
				float bestTime = PlayerPrefs.GetFloat (keyBestTime);
				// GetFloat returns 0 for a missing key, so 0 counts as no best time yet, and any
				// first time is stored.
				if (bestTime == 0f)
				{
					PlayerPrefs.SetFloat (keyBestTime, playerTime);
				}
				else 
				{
					if (playerTime < bestTime) 
					{
						PlayerPrefs.SetFloat (keyBestTime, playerTime);
					}
				}
            }
            else if(!isRace &&
			    !isSpeedParking &&
			    !isArenaMode)
			{
				string currentLevel = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "SelectedLevelGameObjectName");
				string[] result = currentLevel.Split(' ');
				string levelNum = result [result.Length - 1];

				// Win Data for this level
				string keyTimesWon = VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesWon";
				int levelWin = PlayerPrefs.GetInt (keyTimesWon);
				levelWin = levelWin + 1;
				PlayerPrefs.SetInt (keyTimesWon, levelWin);
				PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesPlayed", PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesPlayed") + 1);

				GPGSActions.I.SubmitScoreForLeaderboard (SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager> ().leaderboardID, levelWin);
			}

			// Arena Mode Final winning procedures...
			if (isArenaMode && !isArenaEndless)
			{
				int winsArena = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "_timesWonArena");
				int newWinsArena = winsArena + 1;
				PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "_timesWonArena", newWinsArena);

				GPGSActions.I.SubmitScoreForLeaderboard (SimulatorManager.I.currentActiveLevel.GetComponent<LevelScore> ().leaderboardID, newWinsArena);
			}

			// Silences every audio source except the soundtrack, and makes every rigidbody
			// kinematic so nothing keeps moving behind the win screen.
			AudioSource[] allSources = GameObject.FindObjectsOfType<AudioSource>();
            foreach (AudioSource source in allSources)
            {
                if (source.GetComponent<Soundtracks>() == null)
                {
                    source.enabled = false;
                }
            }

			Rigidbody[] allbodies = GameObject.FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody bodies in allbodies)
			{
				bodies.isKinematic = true;
			}

			MenuHandlerGameplay.Instance.EnableMenu (MenuHandlerGameplay.Instance.gamewinCanvas);
			if (MenuHandlerGameplay.Instance.gamewinCanvas.GetComponentInChildren<DisplayTotal>()) 
			{
				MenuHandlerGameplay.Instance.gamewinCanvas.GetComponentInChildren<DisplayTotal>().Display (currentScore);
			}

			// The end sound's AudioSource is enabled again here because the loop above disabled
			// it.
			endOfLevelSound.GetComponent<AudioSource> ().enabled = true;
			endOfLevelSound.Play ();

			yield return new WaitForSeconds (1f);

			Debug.Log ("Delayed WIN");
		} 
		else if (status == "Fail") 
		{
			// Every fail counts as both a loss and a play for the level number taken from the last
			// word of the selected level name.
			string currentLevel = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "SelectedLevelGameObjectName");
			string[] result = currentLevel.Split(' ');
			string levelNum = result [result.Length - 1];

			// Loss data for this level
			string keyTimesLost = VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesLost";
			int timesLost = PlayerPrefs.GetInt (keyTimesLost);
			timesLost = timesLost + 1;
			PlayerPrefs.SetInt (keyTimesLost, timesLost);
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesPlayed", PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "_level_" + levelNum + "_timesPlayed") + 1);

			// Chase Gameplay Mode - Update endless time score
			if (sendScoreAtFail) 
			{
				endOfLevelSound.GetComponent<AudioSource> ().enabled = true;
				endOfLevelSound.Play ();

				string keyTimesPlayed = VehicleList.Instance.getPrefsPrefix () + "_timesPlayedEndless";
				int timesPlayed = PlayerPrefs.GetInt (keyTimesPlayed);
				timesPlayed = timesPlayed + 1;
				PlayerPrefs.SetInt (keyTimesPlayed, timesPlayed);

				GPGSActions.I.SubmitScoreForLeaderboard (SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager> ().leaderboardID, Mathf.CeilToInt (playerTime) * 1000);

				string keyBestTime = VehicleList.Instance.getPrefsPrefix () + "_currentBestTime";
				int bestTimeEndless = PlayerPrefs.GetInt (keyBestTime);

				// Here a longer survival time is better, so only a larger value replaces the
				// stored one.
				if (Mathf.CeilToInt (playerTime) > bestTimeEndless) 
				{
					PlayerPrefs.SetInt (keyBestTime, Mathf.CeilToInt (playerTime));
				}
			}

			// Crash Mode - Tally combo score
			if (isCrashMode) 
			{
				endOfLevelSound.GetComponent<AudioSource> ().enabled = true;
				endOfLevelSound.Play ();

				int biggestDamage = 0;

				if (SimulatorManager.I.GetComponent<ComboManager> ().comboDamages.Length > 0) 
				{
					biggestDamage = int.Parse (SimulatorManager.I.GetComponent<ComboManager> ().comboDamages.Max ().ToString ());
				}

				int currentCrashModeScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "_bestComboScore");

				if (biggestDamage > currentCrashModeScore)
				{
					PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "_bestComboScore", biggestDamage);
				}

				int gameScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins");
				int addScore = gameScore + biggestDamage;
				Debug.Log ("Old score: " + gameScore + ", new score: " + biggestDamage + ", total new: " + addScore);

				if (!isTestDrive) 
				{
					PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", addScore);
				}

				GPGSActions.I.SubmitScoreForLeaderboard (SimulatorManager.I.currentActiveLevel.GetComponent<LevelScore> ().leaderboardID, biggestDamage);
			}


			// Arena Mode Final winning procedures...
			if (isArenaMode && isArenaEndless)
			{
				ArenaEndlessManager aem = SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ();

				if (!aem.isSurvival && !aem.specialMode)
				{
					int gameScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins");
					int addScore = gameScore + SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().roundScore;

					if (!isTestDrive) 
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", addScore);
					}

					int currentRoundCash = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashEndless");
					int thisRoundCash = aem.roundScore;
					Debug.Log ("Prefs round score: " + currentRoundCash + ", This Round score: " + thisRoundCash);

					if (thisRoundCash > currentRoundCash) 
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashEndless", thisRoundCash);
					}

					if (PlayerData.Instance && !isTestDrive) 
					{
						PlayerData.Instance.UpdatePlayerExp (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().roundScore);
					}

					LeaderboardManager.Instance.SubmitScoreForArena (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().roundScore);
				}

				// Coins come from coinCashCollected, but the stored best round is compared against
				// roundScore.
				if (aem.isSurvival && !aem.specialMode && !aem.isTankRun) 
				{
					int gameScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins");
					int addScore = gameScore + SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected;

					if (!isTestDrive) 
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", addScore);
					}

					int currentRoundCash = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashSurvival");
					int thisRoundCash = aem.roundScore;
					Debug.Log ("Prefs round score: " + currentRoundCash + ", This Round score: " + thisRoundCash);

					if (thisRoundCash > currentRoundCash)
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashSurvival", thisRoundCash);
					}

					if (PlayerData.Instance && !isTestDrive) 
					{
						PlayerData.Instance.UpdatePlayerExp (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected);
					}

					LeaderboardManager.Instance.SubmitScoreForWar (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected);
				}

				if (aem.specialMode && !aem.isTankRun) 
				{
					int currentRoundScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundSpecial");
					int thisRoundScore = aem.deadOpponentCount;
					Debug.Log ("Prefs special score: " + currentRoundScore + ", This special score: " + thisRoundScore);

					if (thisRoundScore > currentRoundScore)
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundSpecial", thisRoundScore);
					}

					int gameScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins");
					int addScore = gameScore + SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().roundScore;

					if (!isTestDrive) 
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", addScore);
					}	

					LeaderboardManager.Instance.SubmitScoreForTank (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().roundScore);

					if (PlayerData.Instance && !isTestDrive) 
					{
						PlayerData.Instance.UpdatePlayerExp (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().roundScore);
					}
				}

				if (aem.isTankRun) 
				{
					int gameScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins");
					int addScore = gameScore + SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected;

					if (!isTestDrive)
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", addScore);
					}

					int currentRoundCash = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashSurvival");
					int thisRoundCash = aem.roundScore;
					Debug.Log ("Prefs round score: " + currentRoundCash + ", This Round score: " + thisRoundCash);

					if (thisRoundCash > currentRoundCash)
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashSurvival", thisRoundCash);
					}

					if (PlayerData.Instance && !isTestDrive) 
					{
						PlayerData.Instance.UpdatePlayerExp (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected);
					}

					LeaderboardManager.Instance.SubmitScoreForRun (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected);
				}

				// Checked on its own rather than as part of the variants above.
				if (aem.mechMode)
				{
					int gameScore = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins");
					int addScore = gameScore + SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected;

					if (!isTestDrive)
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", addScore);
					}

					int currentRoundCash = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashSurvival");
					int thisRoundCash = aem.roundScore;

					Debug.Log ("Prefs round score: " + currentRoundCash + ", This Round score: " + thisRoundCash);
					if (thisRoundCash > currentRoundCash)
					{
						PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "BestRoundCashSurvival", thisRoundCash);
					}
					if (PlayerData.Instance && !isTestDrive)
					{
						PlayerData.Instance.UpdatePlayerExp (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected);
					}

					LeaderboardManager.Instance.SubmitScoreForMech (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected);
				}
			}

			// Runs on every fail and needs an ArenaEndlessManager on the SimulatorManager object;
			// GetComponent returns null without one, and this line then throws.
			int totalScore = SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().coinCashCollected + SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager> ().roundScore;
			AchievementsManager.Instance.HandleAchievement ("TotalCoins", totalScore);

			AudioSource[] allSources = GameObject.FindObjectsOfType<AudioSource>();
			foreach (AudioSource source in allSources)
			{
				// Like the win path, but the object named "SoundWin" also stays audible.
				if (source.GetComponent<Soundtracks>() == null && source.gameObject.name != "SoundWin")
				{
					source.enabled = false;
				}
			}

			Rigidbody[] allbodies = GameObject.FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody bodies in allbodies)
			{
				bodies.isKinematic = true;
			}

			yield return new WaitForSeconds (1f);

			Debug.Log ("Delayed FAIL");
		}
	}

	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so the delay is 0.10 to 0.39 seconds
	/// before the interstitial.
	/// </summary>
	IEnumerator showInterstitialDelayed()
	{
		int randomTimeInt = UnityEngine.Random.Range (10, 40);
		float realTime = randomTimeInt / 100f;

		yield return new WaitForSeconds (realTime);

		AdManager.I.DisplayInterstitial ();
	}

	/// <summary>
	/// Speed parking is rated by time left and other modes by score; crash mode gets no star
	/// rating.
	/// </summary>
	public void ProcessStarsData()
	{
        if (isSpeedParking)
        {
			ProcessStarsSpeed ();
		}
		else if (!isCrashMode)
		{
			ProcessStarsScore ();
		}
	}

	/// <summary>
	/// More than 10 seconds left gives 3 stars, and 7.5 seconds gives 2. Stars are saved only when
	/// they beat the stored count, so saved stars never go down.
	/// </summary>
	void ProcessStarsSpeed()
	{
		float remainingTime = TimeManager.I.left;

		if (remainingTime > 10f)
		{
			newStarsForThisLevel = 3;
		}
		else if (remainingTime > 5f && remainingTime < 10f)
		{
			newStarsForThisLevel = 2;
		}
		else if (remainingTime > 0.1f && remainingTime < 5f)
		{
			newStarsForThisLevel = 1;
		}

		if (newStarsForThisLevel > currentStarsForThisLevel) 
		{
			setNewStarsTime (newStarsForThisLevel);
		}
	}

	/// <summary>
	/// Compares currentLevelScore with the three thresholds. With thresholds 100, 200 and 300, a
	/// score of 250 gives 2 stars and 300 or more gives 3.
	/// </summary>
	void ProcessStarsScore()
	{
		if (GameManager.I.currentLevelScore < oneStarScore)
		{
			newStarsForThisLevel = 0;
		}
		else if (GameManager.I.currentLevelScore >= oneStarScore && GameManager.I.currentLevelScore < twoStarsScore)
		{
			newStarsForThisLevel = 1;
		}
		else if (GameManager.I.currentLevelScore >= twoStarsScore && GameManager.I.currentLevelScore < threeStarsScore)
		{
			newStarsForThisLevel = 2;
		}
		else if (GameManager.I.currentLevelScore >= threeStarsScore)
		{
			newStarsForThisLevel = 3;
		}

		Debug.Log (newStarsForThisLevel);

		if (newStarsForThisLevel > currentStarsForThisLevel)
		{
			setNewStarsTime (newStarsForThisLevel);
		}
	}

	/// <summary>
	/// Both setters write the same key, built from the level name stored under the SceneIndex pref
	/// rather than from SimulatorManager.I.currentLevelName.
	/// </summary>
	public void setNewStarsScore(int newStarsForThisLevel)
	{
		string levelName = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "SceneIndex");

		PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + levelName + "_currentLevelStars", newStarsForThisLevel);
	}
	public void setNewStarsTime(int newStarsForThisLevel)
	{
		string levelName = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "SceneIndex");

		PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + levelName + "_currentLevelStars", newStarsForThisLevel);
	}

	/// <summary>
	/// Moves the player to the last checkpoint and stops it. In single player the car is placed 2.5
	/// units along world z, forward or back depending on spawnAtOffset, and in multiplayer exactly
	/// on the point. playerRespawning stays true for 0.25 s through EndRespawnProcedure.
	/// </summary>
	public void ResetCarToLastCheckpoint()
	{
		GameManager.I.playerRespawning = true;

		if (!GameManager.I.overrideMultiplayer) 
		{
            if (SceneVehicleSpawner.Instance.spawnAtOffset)
            {
                playerObject.transform.position = new Vector3(lastCheckpointSpawnPoint.transform.position.x, lastCheckpointSpawnPoint.transform.position.y, lastCheckpointSpawnPoint.transform.position.z + 2.5f);
                playerObject.transform.rotation = lastCheckpointSpawnPoint.transform.rotation;
            }
            else 
            {
                playerObject.transform.position = new Vector3(lastCheckpointSpawnPoint.transform.position.x, lastCheckpointSpawnPoint.transform.position.y, lastCheckpointSpawnPoint.transform.position.z - 2.5f);
                playerObject.transform.rotation = lastCheckpointSpawnPoint.transform.rotation;
            }
		} 
		else 
		{
			playerObject.transform.position = lastCheckpointSpawnPoint.transform.position;
			playerObject.transform.rotation = lastCheckpointSpawnPoint.transform.rotation;
		}

		// Zeroing both velocities stops the car from carrying its old motion into the new
		// position.
		playerObject.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;

		StartCoroutine (EndRespawnProcedure ());
	}

	IEnumerator EndRespawnProcedure()
	{
		yield return new WaitForSeconds (0.25f);

		playerRespawning = false;
	}

	/// <summary>
	/// Checked every frame: the timer copy, the start brake, the countdown trigger and the
	/// opponent-finished UI. The latches firedStartOnce and fireEndOnce make the last two happen
	/// only once.
	/// </summary>
	void Update()
	{
		if (sendScoreAtFail || isFreeDrive) 
		{
			playerTime = TimeManager.I.getTimePassed ();
		}

		if (brakeOnStart) 
		{
			if (playerObject && playerObject.GetComponent<EVP.VehicleController> ()) 
			{
				// Setting brake input every frame holds the car still until SemaphoreGO clears
				// brakeOnStart.
				playerObject.GetComponent<EVP.VehicleController> ().brakeInput = 1f;
			}
		}

		if (playerReady && opponentReady && syncStart && !firedStartOnce) 
		{
			StartCoroutine (SemaphoreGO ());
			firedStartOnce = true;
		}

		if (opponentFinished && !fireEndOnce)
		{
			mpObject.GetComponent<MP_GameManager> ().opponentEndLabel.SetActive (true);
			parkingSpot.timerText.gameObject.SetActive (true);
			fireEndOnce = true;
		}
	}

	/// <summary>
	/// Marks the local player as ready to start the countdown, and the session as running.
	/// </summary>
	public void SetPlayerReady()
	{
		playerReady = true;
		inGame = true;
	}

	/// <summary>
	/// A four-second countdown: one light, two lights and three lights with sounds, one second
	/// apart. It then hides the semaphore and releases the brake.
	/// </summary>
	IEnumerator SemaphoreGO()
	{
		yield return new WaitForSeconds (1f);

		semaphore.currentlight.sprite = semaphore.onelight;
		semaphore.semaphoreWarm.GetComponent<AudioSource> ().enabled = true;
		semaphore.semaphoreWarm.Play ();

		yield return new WaitForSeconds (1f);

		semaphore.currentlight.sprite = semaphore.twolights;
		semaphore.semaphoreWarm.GetComponent<AudioSource> ().enabled = true;
		semaphore.semaphoreWarm.Play ();

		yield return new WaitForSeconds (1f);

		semaphore.currentlight.sprite = semaphore.threelights;
		semaphore.semaphoreGo.GetComponent<AudioSource> ().enabled = true;
		semaphore.semaphoreGo.Play ();

		yield return new WaitForSeconds (1f);

		semaphore.gameObject.SetActive (false);

		brakeOnStart = false;
	}

	/// <summary>
	/// Resets the vehicle controller first, then moves the player to the spawner's starting
	/// transform.
	/// </summary>
	public void ResetCarAtPosition()
	{
		playerObject.GetComponent<EVP.VehicleController> ().ResetVehicle ();

		playerObject.transform.position = SceneVehicleSpawner.Instance.startingPosition.position;
		playerObject.transform.rotation = SceneVehicleSpawner.Instance.startingPosition.rotation;
	}

	public void ResetVehicleAtSpawnPoint()
	{
		StartCoroutine (RespawnVehiclePosition());
	}

	/// <summary>
	/// Shows a three-second countdown, one label per second, then stops the player and puts it back
	/// at the starting position. The starting transform's world Euler angles are applied as local
	/// angles.
	/// </summary>
	IEnumerator RespawnVehiclePosition()
	{
		ArenaEndlessManager aem = SimulatorManager.I.GetComponent<ArenaEndlessManager> ();

		Text text = aem.notificationLabel.GetComponentInChildren<Text> ();
		text.text = "Respawn in 3 sec...";
		aem.notificationLabel.SetActive (true);
		yield return new WaitForSeconds (1f);
		aem.notificationLabel.SetActive (false);

		text.text = "Respawn in 2 sec...";
		aem.notificationLabel.SetActive (true);
		yield return new WaitForSeconds (1f);
		aem.notificationLabel.SetActive (false);

		text.text = "Respawn in 1 sec...";
		aem.notificationLabel.SetActive (true);
		yield return new WaitForSeconds (1f);
		aem.notificationLabel.SetActive (false);

		playerObject.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;

		playerObject.transform.position = SceneVehicleSpawner.Instance.startingPosition.position;
		playerObject.transform.localEulerAngles = SceneVehicleSpawner.Instance.startingPosition.eulerAngles;
	}

	/// <summary>
	/// Targets whichever object FindGameObjectWithTag returns for the tag, with no distance check;
	/// if no object has the tag, the transform access throws.
	/// </summary>
	public void AimClosestTarget()
	{
		GameObject closestTarget = GameObject.FindGameObjectWithTag("OtherPlayerCar");
		playerObject.GetComponent<PlayerHandler>().tankTurret.target = closestTarget.transform;
	}

	/// <summary>
	/// Mechs shoot through RobotController; every other vehicle fires through the tank projectile
	/// component.
	/// </summary>
	public void FireTankShell()
	{
		tankTotalFired++;

		if (!isMech) 
		{
			playerObject.GetComponent<PlayerHandler>().tsf.FireProjectile();
		} 
		else 
		{
			playerObject.GetComponent<RobotController>().Shoot ();
		}
	}

	/// <summary>
	/// Starts the slow-motion coroutine; the argument is only passed on to it.
	/// </summary>
	public void SloMo(GameObject g)
	{
		StartCoroutine (ResetTime (g));
	}

	IEnumerator ResetTime(GameObject g)
	{
		// WaitForSeconds uses scaled time, so at 0.5 time scale the half-second wait lasts about
		// one real second. Afterwards the scale returns to globalTimeScale, not to the value it
		// had before.
		Time.timeScale = 0.5f;

		yield return new WaitForSeconds (0.5f);

		Time.timeScale = GameManager.I.globalTimeScale;
	}
}
