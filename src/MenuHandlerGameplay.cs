/*
 * In-game UI controller for a level, found through a lazily cached singleton. Pause and options
 * toggles slow or restore Time.timeScale and switch every AudioSource except the soundtrack on or
 * off. EnableMenu swaps which panel is visible. Sound and music choices are stored in PlayerPrefs
 * under keys prefixed by VehicleList. Restart, main menu and next level show an interstitial ad
 * and wait briefly before loading the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;








public class MenuHandlerGameplay : MonoBehaviour
{

	#region Singleton

	static MenuHandlerGameplay _Instance;

	public static MenuHandlerGameplay Instance {
		get {
			// Resolved on first access by searching the loaded scene; while no MenuHandlerGameplay
			// exists this stays null and each access searches again.
			if (_Instance == null) {

				_Instance = GameObject.FindObjectOfType<MenuHandlerGameplay> ();
			}
			return _Instance;
		}
	}

	#endregion

	public JSON_CrossPromo[] CrossPromos;

	public Slider totalEnergyBar;
	public Slider totalHPBar;
	public Text totalPointsLabel;

	public Animator overSpeedBar;

	public Text coinsNumberLabel;
	public Text ringsNumberLabel;
	public GameObject gameplayCanvas;
	public GameObject gameoverCanvas;
	public GameObject gamewinCanvas;
	public GameObject loadingCanvas;
	public GameObject exitMenu;

	public AudioClip batterySFX;
	public AudioClip coinsSFX;
	public AudioClip lowBatterySFX;
	public AudioClip crashSFX;
	public AudioClip blastSFX;

	public GameObject optionsMenu;

	public Image soundSprite;
	public Sprite soundsONSprite;
	public Sprite soundsOFFSprite;



	public bool optionsMenuOn = false;

	public bool exitMenuOn = false;

	public bool soundsOn = false;

	// Music player

	public AudioSource musicSource;

	public GameObject lostPointsLabel;

	public GameObject[] disabledOnWeb;


	#region public variables
	public bool gamePaused;
	public GameObject fadeBG;
	public GameObject refillPopup;
	#endregion

	#region default methods
	void Start()
	{
		// Music source param
		var soundTracks = FindObjectOfType<Soundtracks>();
		// Start needs a Soundtracks object in the scene; its AudioSource is the music player that
		// pausing and the options menu leave untouched.
		musicSource = soundTracks.gameObject.GetComponent<AudioSource>();



		// A GameManagers object means GameManager.I can supply the session's time scale; without
		// it play runs at normal speed. OptionsMenu repeats this check when closing.
		if (GameObject.Find ("GameManagers") != null) {
			Time.timeScale = GameManager.I.globalTimeScale;
		} else {
			Time.timeScale = 1;
		}


		// Three cases: no stored key means first run and counts as sound on, without changing
		// listener volume or the icon; 0 mutes the AudioListener globally; any other value
		// unmutes.
		if (!PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix() + "PlayerVolume")) {
			soundsOn = true;

		}
		else if(PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerVolume") == 0)
		{
			AudioListener.volume = 0.0f;
			soundSprite.sprite = soundsOFFSprite;
			soundsOn = false;
			
		} else 
		{
			AudioListener.volume = 1.0f;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;
		}

		// Music follows the same three cases, but only enables or disables the soundtrack's
		// AudioSource.
		if (!PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix() + "MusicVolume")) {
			
			musicSource.enabled = true;
			
		}
		else if(PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "MusicVolume") == 0)
		{
			musicSource.enabled = false;
			
		} else 
		{
			musicSource.enabled = true;
			
		}
	
	
	}
	#endregion


	public void showAdFromPauseMainMenu()
	{
		AdManager.I.DisplayInterstitial();
	}

	void showAdPause()
	{
		AdManager.I.DisplayInterstitial();
	}



	#region public methods

	/// <summary>
	/// Each call flips gamePaused and mirrors it into TimeManager. Pausing shows a banner, freezes
	/// time and audio and opens the options menu; resuming reverses this and returns to the
	/// gameplay canvas.
	/// </summary>
	public void PauseGame()
	{
		if (gamePaused) 
		{
			gamePaused = false;
			TimeManager.I.isGamePaused = false;
			UnFreezeGame();
			EnableMenu(gameplayCanvas);
			AdManager.I.HideBanner();
			Debug.Log("Game was paused, resuming...");
		}
		else
		{
			AdManager.I.DisplayBanner();
			
			gamePaused = true;
			FreezeGame();
			EnableMenu(optionsMenu);
			TimeManager.I.isGamePaused = true;
			Debug.Log("Game was running, pausing...");
		}


	}

	/// <summary>
	/// Hides the four managed panels and then shows the requested one. Passing null only hides the
	/// options menu. The gameover and gamewin canvases are never hidden here.
	/// </summary>
	public void EnableMenu(GameObject activeMenu)
	{
		if (activeMenu == null) 
		{
			optionsMenu.SetActive (false);
			return;
		}

		optionsMenu.SetActive(false);
		loadingCanvas.SetActive(false);
		exitMenu.SetActive (false);
		gameplayCanvas.SetActive(false);

		activeMenu.SetActive(true);
	}

	#endregion

	#region helpers

	IEnumerator showAdDelayed()
	{
		yield return new WaitForSeconds(0.5f);

		AdManager.I.DisplayInterstitial();

	}
	#endregion

	void Update()
	{
		// Esc key
		if (Input.GetKeyDown(KeyCode.Escape) && GameManager.I.inGame)
		{
			// Each Escape press during a round starts its own one-second countdown.
			StartCoroutine(ShowQuitDelayed());

		}


	}

	IEnumerator ShowExitDelayed()
	{

		yield return new WaitForSeconds(0.2f);
		EnableMenu(exitMenu);
		
	}

	IEnumerator ShowQuitDelayed()
	{
		
		yield return new WaitForSeconds(1f);
		// A second Escape within that second, or a round ended meanwhile, does not end it again.
		if (GameManager.I.inGame)
			GameManager.I.EndGame("Fail");
		
	}



		




	public void DisableMenu(GameObject activeMenu)
	{
		activeMenu.SetActive(false);
	}




	public void FreezeGame()
	{
		var audios = FindObjectsOfType<AudioSource>();
		// Time runs at 0.0001 of normal speed, so one second of game time takes about 10,000 real
		// seconds.
		Time.timeScale = 0.0001f;

		foreach (var audioSource in audios)
		{
			// Sources carrying a Soundtracks component are skipped so music keeps playing while
			// paused.
			if (audioSource.GetComponent<Soundtracks>() == null)
				audioSource.enabled = false;
		}
		
	}

	public void UnFreezeGame()
	{
		var audios = FindObjectsOfType<AudioSource>();
		// Needs GameManager.I to restore the session's time scale. Clearing optionsMenuOn means
		// the next OptionsMenu call opens the menu instead of closing it.
		Time.timeScale = GameManager.I.globalTimeScale;

		foreach (var audioSource in audios)
		{
			if (audioSource.GetComponent<Soundtracks>() == null)
				audioSource.enabled = true;
		}
		
		optionsMenuOn = false;

	}		

	public void OptionsMenu()
	{
		// The list of sources is taken once, before branching, and both branches loop over it.
		var audios = FindObjectsOfType<AudioSource>();

			if (!optionsMenuOn) {
				
				EnableMenu(optionsMenu);

			
				// Opening sets normal speed 1 rather than freezing, while still silencing every
				// source except the music.
				Time.timeScale = 1;
				optionsMenuOn = true;

				foreach (var audioSource in audios)
				{
					if (audioSource.GetComponent<Soundtracks>() == null)
						audioSource.enabled = false;
				}
				
			} else {
				EnableMenu(null);

				if (GameObject.Find ("GameManagers") != null) {
					Time.timeScale = GameManager.I.globalTimeScale;
				} else {
					Time.timeScale = 1;
				}
				



				optionsMenu.SetActive (false);
				optionsMenuOn = false;

				foreach (var audioSource in audios)
				{
					if (audioSource.GetComponent<Soundtracks>() == null)
						audioSource.enabled = true;
				}

			}
		}	

		


	public void EnableSound()
	{
		// Toggles from the state that Start read, where a missing key counts as sound on.
		if (!soundsOn) {
			
			
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix() + "PlayerVolume", 1);
			AudioListener.volume = 1.0f;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;
		} 
		else
		{
			
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix() + "PlayerVolume", 0);
			AudioListener.volume = 0.0f;
			soundSprite.sprite = soundsOFFSprite;
			soundsOn = false;
		}
		
	}

		

	/// <summary>
	/// Moves the object tagged Player to the SceneVehicleSpawner's position and rotation; both must
	/// exist in the scene.
	/// </summary>
	public void ResetCar()
	{



		// Locate the spawn player position of the current level
		var vehicleSpawner = FindObjectOfType<SceneVehicleSpawner>();

		// Set the position and the rotation of the player here

		GameObject.FindGameObjectWithTag("Player").transform.position = vehicleSpawner.transform.position;
		GameObject.FindGameObjectWithTag("Player").transform.rotation = vehicleSpawner.transform.rotation;
		
	}		

		

	public void RestartScene()
	{
		StartCoroutine(RestartSceneNoAd());

	}

	/// <summary>
	/// Order: hide the banner, wait 0.1 s, show the interstitial, wait 0.5 s, then reload the
	/// current scene by name.
	/// </summary>
	IEnumerator RestartSceneNoAd()
	{
		AdManager.I.HideBanner();
		// A pause leaves time near zero; normal speed keeps the waits below in real seconds.
		Time.timeScale = 1;
		yield return new WaitForSeconds(0.1f);

		AdManager.I.DisplayInterstitial();
		yield return new WaitForSeconds(0.5f);

		Application.LoadLevel(Application.loadedLevelName);

	}

	public void MainMenu()  
	{
		StartCoroutine(MainMenuNoAd());

	}

	/// <summary>
	/// Same sequence as RestartSceneNoAd, ending by loading the scene named MainMenu.
	/// </summary>
	IEnumerator MainMenuNoAd()
	{
		AdManager.I.HideBanner();
		// A pause leaves time near zero; normal speed keeps the waits below in real seconds.
		Time.timeScale = 1;
		yield return new WaitForSeconds(0.1f);

		AdManager.I.DisplayInterstitial();
		yield return new WaitForSeconds(0.5f);

		Application.LoadLevel("MainMenu");
	}

	public void OpenURL(string url)

	{
		Application.OpenURL(url);
	}

	public void Exit()
	{
		Application.Quit();
	}


	/// <summary>
	/// Example: currentLevelName "Level 3" parses to 3, giving "Level 4". That name is stored as
	/// both SceneIndex and SelectedLevelGameObjectName. The ad follows after 0.5 s and GameScene
	/// loads after 1 s, both counted in scaled time.
	/// </summary>
	public void NextLevel()
	{

		var nextLevel = ParseLevelData() + 1;

		var nextSceneName = "Level " + nextLevel.ToString();

		Debug.Log(nextSceneName);

		PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", nextSceneName);

		StartCoroutine(showAdDelayed());

		SetLevelStringName(nextSceneName);

		StartCoroutine(startSceneDelayed("GameScene"));
	}

	public void SetLevelStringName(string name)
	{
		PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", name);
	}

	/// <summary>
	/// Loads build index 0 after one second of scaled time.
	/// </summary>
	IEnumerator startHomeDelayed()
	{
		yield return new WaitForSeconds(1f);

		Application.LoadLevel(0);
	}

	/// <summary>
	/// Waits one second of scaled game time, then loads the scene given by name.
	/// </summary>
	IEnumerator startSceneDelayed(string selectedLevelName)
	{
		yield return new WaitForSeconds(1f);


		Application.LoadLevel(selectedLevelName);
	}



	public int ParseLevelData()
	{

		// Splits on spaces and parses the second word. A name with no space throws
		// IndexOutOfRangeException, and a non-numeric second word throws FormatException.
		var splitName = SimulatorManager.I.currentLevelName.Split(' ');

		return int.Parse(splitName[1]);
	}






	private void DisableForWeb()
	{

		// Deactivates every object listed in disabledOnWeb.
		foreach (GameObject go in disabledOnWeb)
		{
			go.SetActive(false);
		}
	}

}
