/*
 * Runs the main menu: it restores saved coins, sound and music settings in Start, then each frame
 * redraws the coin label and handles the Escape key. All saved values use PlayerPrefs keys that
 * begin with VehicleList.Instance.getPrefsPrefix(). EnableMenu hides a fixed set of panels, shows
 * one, and records the previous panel in lastActiveMenu. The toggle methods pair a bool flag with
 * a panel and ask Showroom to spawn a vehicle when the panel opens. The level launchers save the
 * chosen level name, show an interstitial ad after 0.5 s and load a scene after 1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuHandlerMainMenu : MonoBehaviour
{
	/// <summary>
	/// Cached result of the lazy lookup in Instance.
	/// </summary>
	private static MenuHandlerMainMenu _Instance;

	public static MenuHandlerMainMenu Instance
	{
		get
		{
			// Unity's overloaded == treats a destroyed component as null, so a destroyed cached
			// instance triggers a new scene search; if no MenuHandlerMainMenu exists, Instance
			// returns null.
			if (_Instance == null)
			{
				_Instance = FindObjectOfType<MenuHandlerMainMenu>();
			}
			return _Instance;
		}

	}

	/// <summary>
	/// Passes the Android URL field to OpenURL on every platform; the same holds for the two
	/// methods below.
	/// </summary>
	public void OpenMoreGames()
	{
		OpenURL(androidMoreGames);
	}

	public void OpenRateGame()
	{
		OpenURL(androidRateUrl);
	}

	public void OpenCampaignGame()
	{
		OpenURL(androidCampaign);
	}

	/// <summary>
	/// In-memory copy of the PlayerCoins pref; EarnVirtualItem and AddBunchOfCash change this field
	/// and the pref together.
	/// </summary>
	public int playerCoins;
	public Text coinsLabel;

	// Level Stuff
	public GameObject selectedLevel;
	public Text selectedLevelTitle;
	public Text playerStatsHeader;
	public GameObject backgroundMenu;

	// Menus
	public GameObject entranceMenu;
	public GameObject optionsMenu;
	public GameObject exitMenu;
	public GameObject graphicsMenu;
	public GameObject gameTypeMenu;
	public GameObject selectVehicleMenu;
	public GameObject showroom;
	public GameObject tankShowroom;
	public GameObject bigShowroom;
	public GameObject upgradeMenu;
	public GameObject upgraderoom;
	public GameObject bigUpgradeMenu;
	public GameObject bigUpgraderoom;

	public GameObject customizeMenu;
	public GameObject customizeRoom;
	public GameObject bigCustomizeMenu;
	public GameObject bigCustomizeRoom;
	public GameObject tuningMenu;
	public GameObject tuningRoom;
	public GameObject tankMenu;
	public GameObject tankSelectMenu;
	public GameObject tankRoom;
	public GameObject bigMenu;
	public GameObject bigSelectMenu;
	public GameObject bigRoom;

	public GameObject freeRideStagesMenu;
	public GameObject parkingStagesMenu;
	public GameObject getCoinsMenu;
	public GameObject getCoinsMenuDone;
	public GameObject getCoinsMenuError;
	public GameObject loadingMenu;
	public GameObject loadingMenuMP;
	public GameObject achievementsMenu;
	public GameObject logoTitle;
	public GameObject unlockMenu;

	public GameObject loadingArenaSurvival;
	public GameObject loadingArenaEndless;
	public GameObject loadingArenaHunt;
	public GameObject levelSelectionSurvival;
	public GameObject levelSelectionEndless;
	public GameObject levelSelectionHunt;
	public GameObject customLeaderboard;
	public GameObject creditsMenu;

	public GameObject selectedModeLevels;

	// Menu bools for In/Out
	public bool optionsMenuOn;
	/// <summary>
	/// These flags track only what the toggle methods below last did; EnableMenu shows and hides
	/// panels without updating any of them.
	/// </summary>
	public bool exitMenuOn;
	public bool graphicsMenuOn;
	public bool showroomMenuOn;
	public bool bigShowroomMenuOn;
	public bool upgradeMenuOn;
	public bool bigUpgradeMenuOn;
	public bool customizeMenuOn;
	public bool bigCustomizeMenuOn;
	public bool tankMenuOn;
	public bool tankSelectMenuOn;
	public bool tuningMenuOn;
	public bool shopMenuOn;

	// Sounds and Music Stuff
	public bool soundsOn;
	/// <summary>
	/// Mirrors the MusicVolume pref (0 is off, anything else is on), as soundsOn does for
	/// PlayerVolume.
	/// </summary>
	public bool musicOn;
	public Image soundSprite;
	public Image musicSprite;
	public Sprite soundsONSprite;
	public Sprite soundsOFFSprite;
	public Sprite musicONSprite;
	public Sprite musicOFFSprite;
	public AudioSource musicSource;

	public bool isLoggedInGoogle;
	/// <summary>
	/// Last index passed to SelectCar, SelectBigCar or SelectTank; TankSelectMenu resets it to 0.
	/// </summary>
	public int activeCarIndex;

	public GameObject restoreButton;

	[Header("MG & RATE")]
	public string iosRateUrl;
	public string androidRateUrl;
	public string iosMoreGames;
	public string androidMoreGames;
	public string iosCampaign;
	public string androidCampaign;


	/// <summary>
	/// Each pref is created with a default only when its key is missing, so later runs keep the
	/// player's saved choices.
	/// </summary>
	void Start()
	{
		// The testDrive key is cleared every time the menu starts.
		PlayerPrefs.DeleteKey(VehicleList.Instance.getPrefsPrefix() + "testDrive");
		restoreButton.SetActive(false);
		lastActiveMenu = null;
		activeMenuView = entranceMenu;
		// WaitForSeconds uses scaled time, so the delayed coroutines in this class would never
		// finish if timeScale stayed at 0.
		Time.timeScale = 1;

		Application.targetFrameRate = 60;

		// GetInt returns 0 for a missing key, so on first run playerCoins is 0 before the key is
		// written below.
		playerCoins = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");
		if (!PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins"))
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", 0);
		}
		// VOLUME
		if (!PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "PlayerVolume"))
		{
			// On first run only the pref and soundsOn are set; the listener volume and soundSprite
			// keep their scene values.
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerVolume", 1);
			soundsOn = true;
		}
		else if (PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerVolume") == 0)
		{
			AudioListener.volume = 0;
			soundSprite.sprite = soundsOFFSprite;
			soundsOn = false;
		}
		else
		{
			AudioListener.volume = 1;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;
		}

		// MUSIC
		if (!PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "MusicVolume"))
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "MusicVolume", 1);
			musicOn = true;
			musicSource.enabled = true;
			musicSprite.sprite = musicONSprite;
		}
		else if (PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "MusicVolume") == 0)
		{
			musicSource.enabled = false;
			musicSprite.sprite = musicOFFSprite;
			musicOn = false;
		}
		else
		{
			musicSource.enabled = true;
			musicSprite.sprite = musicONSprite;
			musicOn = true;
		}

		isLoggedInGoogle = true;
    }

	/// <summary>
	/// The coin label is checked every frame, so coin changes made anywhere appear within one
	/// frame.
	/// </summary>
	void Update()
	{
		DisplayingGUI();

		// ESC BUTTON
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored while any of these six flags is set.
			if (!showroomMenuOn && !upgradeMenuOn && !bigCustomizeMenuOn 
				&& !customizeMenuOn && !bigUpgradeMenuOn && !shopMenuOn)
			{
				StartCoroutine(ShowExitDelayed());
			}
		}
	}

	/// <summary>
	/// Hides the entrance panel, waits at least one frame, then shows the exit panel through
	/// EnableMenu; exitMenuOn is not changed.
	/// </summary>
	IEnumerator ShowExitDelayed()
	{
		entranceMenu.SetActive(false);
		yield return new WaitForSeconds(0.001f);
		EnableMenu(exitMenu);
	}

	public GameObject lastActiveMenu;
	public GameObject activeMenuView;
	/// <summary>
	/// Records the navigation history without changing any panel's visibility.
	/// </summary>
	public void SetMenu(GameObject activeMenu)
	{
		lastActiveMenu = activeMenuView;
		activeMenuView = activeMenu;
	}

	/// <summary>
	/// The target is activated last, so it ends up visible even if it is one of the panels hidden
	/// above. Panels missing from this list, such as showroom, upgraderoom or unlockMenu, keep
	/// their current state.
	/// </summary>
	public void EnableMenu(GameObject activeMenu)
	{
		lastActiveMenu = activeMenuView;
		activeMenuView = activeMenu;
		entranceMenu.SetActive(false);
		optionsMenu.SetActive(false);
		graphicsMenu.SetActive(false);
		gameTypeMenu.SetActive(false);
		selectVehicleMenu.SetActive(false);
		freeRideStagesMenu.SetActive(false);
		parkingStagesMenu.SetActive(false);
		getCoinsMenu.SetActive(false);
		getCoinsMenuDone.SetActive(false);
		getCoinsMenuError.SetActive(false);
		loadingMenu.SetActive(false);
		achievementsMenu.SetActive(false);
		exitMenu.SetActive(false);
		upgradeMenu.SetActive(false);
		customizeMenu.SetActive(false);
		loadingArenaEndless.SetActive(false);
		loadingArenaSurvival.SetActive(false);
        levelSelectionEndless.SetActive(false);
        levelSelectionSurvival.SetActive(false);
		creditsMenu.SetActive(false);
        loadingArenaHunt.SetActive(false);
        levelSelectionHunt.SetActive(false);
		tankMenu.SetActive(false);
		tankSelectMenu.SetActive(false);
		tuningMenu.SetActive(false);
		bigMenu.SetActive(false);
		bigSelectMenu.SetActive(false);
		bigCustomizeMenu.SetActive(false);
		activeMenu.SetActive(true);
    }

	/// <summary>
	/// Options and graphics are mutually exclusive: opening either one closes the other and clears
	/// its flag.
	/// </summary>
	public void OptionsMenu()
	{
		if (optionsMenuOn == false)
		{
			optionsMenu.SetActive(true);
			optionsMenuOn = true;
			graphicsMenu.SetActive(false);
			graphicsMenuOn = false;
		}
		else
		{
			optionsMenu.SetActive(false);
			optionsMenuOn = false;
		}
	}
	public void ExitMenu()
	{
		if (exitMenuOn == false)
		{
			exitMenu.SetActive(true);
			exitMenuOn = true;
		}
		else
		{
			exitMenu.SetActive(false);
			exitMenuOn = false;
		}
	}

	/// <summary>
	/// The logo is hidden while the graphics panel is open and shown again when it closes.
	/// </summary>
	public void GraphicsMenu()
	{
		if (graphicsMenuOn == false)
		{
			logoTitle.SetActive(false);
			graphicsMenu.SetActive(true);
			graphicsMenuOn = true;
			optionsMenu.SetActive(false);
			optionsMenuOn = false;
		}
		else
		{
			logoTitle.SetActive(true);
			graphicsMenu.SetActive(false);
			graphicsMenuOn = false;
		}
	}

	// Enable/ Disable Sounds
	public void EnableSound()
	{
		// The toggle reads the stored pref, not soundsOn. A missing key reads as 0, so the first
		// call turns sound on.
		if (PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerVolume") == 0) // IF sounds are OFF = Set to ON
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerVolume", 1);
			AudioListener.volume = 1;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;
		}
		else                                                    // IF sounds are ON = Set to OFF
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerVolume", 0);
			AudioListener.volume = 0;
			soundSprite.sprite = soundsOFFSprite;
			soundsOn = false;
		}
	}
	// Enable/ Disable Music
	public void EnableMusic()
	{
		// Disabling musicSource stops its playback. Enabling it again plays from the start only if
		// the source is set to play on awake.
		if (PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "MusicVolume") == 0) // IF music is OFF = Set to ON
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "MusicVolume", 1);
			musicSource.enabled = true;
			musicSprite.sprite = musicONSprite;
			musicOn = true;
		}
		else                                                    // IF music is ON = Set to OFF
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "MusicVolume", 0);
			musicSource.enabled = false;
			musicSprite.sprite = musicOFFSprite;
			musicOn = false;
		}
	}
	public void EnableBackground()
	{
        backgroundMenu.SetActive(true);
	}
	public void DisableBackground()
	{
        backgroundMenu.SetActive(false);
	}

	/// <summary>
	/// In each toggle below, a vehicle is spawned only when the panel opens. Closing a panel hides
	/// it but despawns nothing here.
	/// </summary>
	public void BigShowroomMenu()
	{
		if (bigShowroomMenuOn == false)
		{
			bigShowroom.SetActive(true);
			bigShowroomMenuOn = true;
			Showroom.Instance.SpawnBigCar();
		}
		else
		{
			bigShowroom.SetActive(false);
			bigShowroomMenuOn = false;
		}
	}
	public void BigUpgradeMenu()
	{
		if (bigUpgradeMenuOn == false)
		{
			bigUpgraderoom.SetActive(true);
			bigUpgradeMenuOn = true;
			Showroom.Instance.SpawnBigCar();
		}
		else
		{
			bigUpgraderoom.SetActive(false);
			bigUpgradeMenuOn = false;
		}
	}
	public void ShowroomMenu()
	{
		if (showroomMenuOn == false)
		{
			showroom.SetActive(true);
			showroomMenuOn = true;
			Showroom.Instance.SpawnCar();
		}
		else
		{
			showroom.SetActive(false);
			showroomMenuOn = false;
		}
	}
	public void UpgradeMenu()
	{
		if (upgradeMenuOn == false)
		{
			upgraderoom.SetActive(true);
			upgradeMenuOn = true;
			Showroom.Instance.SpawnCar();
		}
		else
		{
			upgraderoom.SetActive(false);
			upgradeMenuOn = false;
		}
	}
	public void CustomizeMenu()
	{
		if (customizeMenuOn == false)
		{
			customizeRoom.SetActive(true);
			customizeMenuOn = true;
			Showroom.Instance.SpawnCar();
		}
		else
		{
			customizeRoom.SetActive(false);
			customizeMenuOn = false;
		}
	}
	public void BigCustomizeMenu()
	{
		if (bigCustomizeMenuOn == false)
		{
			bigCustomizeRoom.SetActive(true);
			bigCustomizeMenuOn = true;
			Showroom.Instance.SpawnBigCar();
		}
		else
		{
			bigCustomizeRoom.SetActive(false);
			bigCustomizeMenuOn = false;
		}
	}
	/// <summary>
	/// Opening tuning stops the showroom rotation instead of spawning a vehicle.
	/// </summary>
	public void TuningMenu()
	{
		if (tuningMenuOn == false)
		{
			tuningRoom.SetActive(true);
			tuningMenuOn = true;
			Showroom.Instance.RemoveShowroomRotation();
		}
		else
		{
			tuningRoom.SetActive(false);
			tuningMenuOn = false;
		}
	}

	public void TankMenu()
	{
		if (tankMenuOn == false)
		{
			tankRoom.SetActive(true);
			tankMenuOn = true;
			Showroom.Instance.SpawnOneTank();
		}
		else
		{
			tankRoom.SetActive(false);
			tankMenuOn = false;
		}
	}
	public void TankSelectMenu()
	{
		// The car index (and the car shop's) is reset to 0 on every call, both when opening and when closing.
		Showroom.Instance.carIndex = 0;
		Showroom.Instance.upg.selectedCarIndex = 0;
		Instance.activeCarIndex = 0;
		// Unlike TankMenu, this toggles tankShowroom rather than tankRoom.
		if (tankSelectMenuOn == false)
		{
			tankShowroom.SetActive(true);
			tankSelectMenuOn = true;
			Showroom.Instance.SpawnOneTank();
		}
		else
		{
			tankShowroom.SetActive(false);
			tankSelectMenuOn = false;
		}
	}

	/// <summary>
	/// Big vehicles use their own CarBigIndex key, so choosing one leaves the saved CarIndex
	/// untouched.
	/// </summary>
	public void SelectBigCar(int carIndex)
	{
		PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "CarBigIndex", carIndex);
        activeCarIndex = carIndex;
    }
	/// <summary>
	/// Also passes the index to TuningHandler so the tuning screen works on the same car.
	/// </summary>
	public void SelectCar(int carIndex)
    {
		PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex", carIndex);
        activeCarIndex = carIndex;
		TuningHandler.I.selectedCarIndex = carIndex;
    }
	public void SelectTank(int carIndex)
    {
        // Searches the scene on every call; a TankUpgradeHandler must exist, or the assignment
        // below throws. Tanks share the CarIndex key with cars.
        TankUpgradeHandler tuh = (TankUpgradeHandler)FindObjectOfType(typeof(TankUpgradeHandler));
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex", carIndex);
        activeCarIndex = carIndex;
        tuh.selectedCarIndex = carIndex;
    }

	/// <summary>
	/// Saves the level name under both SceneIndex and SelectedLevelGameObjectName and schedules the
	/// ad, but loads nothing itself.
	/// </summary>
	public void SelectScene(string levelName)
    {
		PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", levelName);
		SetLevelStringName(levelName);
		StartCoroutine(showAdDelayed());
	}

	IEnumerator showAdDelayed()
	{
		yield return new WaitForSeconds(0.5f);
		// The ad is skipped when the AdManager object is inactive in the hierarchy.
		if (AdManager.I.gameObject.activeInHierarchy)
		{
			AdManager.I.DisplayInterstitial();
		}
	}

	public void SetLevelStringName(string name)
    {
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", name);
    }

    /// <summary>
    /// Always loads the scene named GameSceneSP_Speed after the 1 s delay.
    /// </summary>
    public void StartScene()
    {
		string selectedLevelIndex = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex");
        StartCoroutine(startSceneDelayed("GameSceneSP_Speed"));
    }

	/// <summary>
	/// Loads by scene name through the legacy Application.LoadLevel call once one second of scaled
	/// time has passed.
	/// </summary>
	IEnumerator startSceneDelayed(string selectedLevelName)
    {
        yield return new WaitForSeconds(1);
		Application.LoadLevel(selectedLevelName);
    }

	// GUI
	public void DisplayingGUI()
	{
		// Coins
		if (coinsLabel.text != playerCoins.ToString())
		{
			// D6 pads to six digits; 1700 coins show as 001700.
			coinsLabel.text = playerCoins.ToString("D6");
		}
	}

	/// <summary>
	/// The argument is an index into the project's quality settings list.
	/// </summary>
	public void LowGraphics()
	{
		QualitySettings.SetQualityLevel(0);
	}
	public void MedGraphics()
	{
		QualitySettings.SetQualityLevel(0);
	}

	public void HighGraphics()
	{
		QualitySettings.SetQualityLevel(1);
	}

	/// <summary>
	/// A failed reward leaves coins and prefs unchanged.
	/// </summary>
	public void EarnVirtualItem(bool successful)
	{
		if (successful)
		{
			// Adds 1500 to playerCoins and saves the new total. For example, 200 coins become 1700.
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCoins += 1500);
		}
		else
		{
		}
	}

	public void Exit()
	{
		Application.Quit();
	}

	public void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

    /// <summary>
    /// The next level is the unlocked count plus one; with 3 levels unlocked, "Level 4" is stored.
    /// The ad at 0.5 s and the scene load at 1 s run as two separate coroutines.
    /// </summary>
    public void MenuNextLevel()
    {
        int nextLevelCount = MenuLevelManager.I.unlockedLevelCount + 1;
        string nextLevelCountString = "Level " + nextLevelCount;
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", nextLevelCountString);
        SetLevelStringName(nextLevelCountString);
        StartCoroutine(showAdDelayed());
        StartCoroutine(startSceneDelayed("GameScene"));
    }
    /// <summary>
    /// Same flow as MenuNextLevel, with the fixed name FreeDrive used as both the level name and
    /// the scene to load.
    /// </summary>
    public void LoadFreeDrive()
    {
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "FreeDrive");
        SetLevelStringName("FreeDrive");
        StartCoroutine(showAdDelayed());
        StartCoroutine(startSceneDelayed("FreeDrive"));
    }

    /// <summary>
    /// levelIndex must be a valid index into MPLevelManager.I.mpLevels, or this throws. Both header
    /// labels show the level's GameObject name.
    /// </summary>
    public void SetSelectedLevel(int levelIndex)
    {
        selectedLevel = MPLevelManager.I.mpLevels[levelIndex];
        selectedLevelTitle.text = "LEVEL: " + selectedLevel.gameObject.name;
        playerStatsHeader.text = "PLAYER STATS: " + selectedLevel.gameObject.name;
        MPLevelManager.I.selectedLevelIndex = levelIndex;
    }

    /// <summary>
    /// A negative cash value subtracts coins; nothing clamps the total. The label updates on the
    /// next DisplayingGUI call.
    /// </summary>
    public void AddBunchOfCash(int cash)
    {
		// Adds cash to playerCoins and saves the new total.
		PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCoins += cash);
    }

    /// <summary>
    /// Only stores the panel; LoadSelectedLevelType shows it later.
    /// </summary>
    public void SetSelectedLevelType(GameObject g)
    {
        selectedModeLevels = g;
    }

	/// <summary>
	/// If no panel was stored, EnableMenu hides every listed panel and then throws when it tries to
	/// activate the null target.
	/// </summary>
	public void LoadSelectedLevelType()
    {
        EnableMenu(selectedModeLevels);
    }
}
