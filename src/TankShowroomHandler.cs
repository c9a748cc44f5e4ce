/*
 * Drives the tank showroom's unlock UI along the same lines as the car showroom, but with
 * OwnedTankIndex keys, SubscriptionManager's unlockedTanks limit and the tank select menu. Start
 * reads progress counters and tank ownership from PlayerPrefs once, Update redraws the purchase
 * widgets every frame for the index Showroom reports, and BuyVehicle handles buy clicks. The
 * unlockBy flags choose which counter must meet vehiclePrices. A purchase sets both isUnlocked and
 * the saved key, so the next frame shows the select button. There is no bait-car or write-button
 * path.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;


//--------------------------------------------------------------
// Main controller to unlock new cars.
//--------------------------------------------------------------

public class TankShowroomHandler : MonoBehaviour 
{
	static TankShowroomHandler _Instance;

    public bool unlockByTime;
    public bool unlockByLevel;
    public bool unlockByStars;
    public bool unlockByCash;
	

	

    public GameObject selectButton, cantSelectThisVehicle, buyThisVehicle, notEnoughCoins;
    public Text priceLabel, infoLabel;
    
    private int playerCoins;

    /// <summary>
    /// Taken from Showroom.Instance each frame, so Showroom's index must stay within every per-tank
    /// array here.
    /// </summary>
    public int carIndex;

    /// <summary>
    /// Per-tank threshold read in the active flag's unit: seconds, stars, cash or a level number.
    /// </summary>
    public int[] vehiclePrices;
    
    private bool forbidden;


    public Camera showroomCamera;
	

	int timesPlayed;
	/// <summary>
	/// Formats minutes and seconds as two digits each, e.g. 3 and 7 as 03:07.
	/// </summary>
	public const string format = "{0:00}:{1:00}";
	
	int currentBestTime;
	float bestTimeSec, bestTimeMin;

    public Sprite buyOn, buyOff;

    public GameObject infoLabelBg;


    /// <summary>
    /// Start writes one entry per price, so this array may not be shorter than vehiclePrices.
    /// </summary>
    public bool[] isUnlocked;

    public GameObject vehicleStats;
    public Slider topSpeed, accel;

    /// <summary>
    /// Slider values for the shown tank, indexed by carIndex.
    /// </summary>
    public float[] speeds, accels;

    int unlockedLevelCount;
    public GameObject menuView;

    public Button testDriveButton;
    public LeanLocalizedTextArgs LocalizedTextArgs;


	public static TankShowroomHandler Instance
	{
		// Resolves lazily through a scene search and caches the result.
		get
		{
			if( null == _Instance )
			{
				_Instance = FindObjectOfType<TankShowroomHandler>();
			}
			
			return _Instance;
		}
	}

    void Awake ()
    {
        // Marks tank 0 as owned before any Start runs. Ownership is judged by whether the key
        // exists, so the value 1 itself is never read.
        if (!PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedTankIndex0"))
        {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedTankIndex0", 1);
        }
    }

   void Start ()
    {
        


		playerCoins = MenuHandlerMainMenu.Instance.playerCoins;
		string prefsPrefix = VehicleList.Instance.getPrefsPrefix();

		string key = prefsPrefix + "_timesPlayedEndless";
		timesPlayed = PlayerPrefs.GetInt(key);

        unlockedLevelCount = PlayerPrefs.GetInt(prefsPrefix + "unlockedLevelCount");


		currentBestTime = PlayerPrefs.GetInt(prefsPrefix + "_currentBestTime");


        if (unlockByTime)
        {
            // Turns the saved best time in seconds into minutes and seconds: 61 gives 1 and 1,
            // shown as 01:01.
            bestTimeMin = Mathf.FloorToInt(float.Parse(currentBestTime.ToString()) / 60);
            bestTimeSec = Mathf.FloorToInt(float.Parse(currentBestTime.ToString()) - bestTimeMin * 60);

            infoLabel.text = "Current best Time Trial time: " + string.Format(format, bestTimeMin, bestTimeSec);
        }

        //########################################### Loading Owned Vehicles
        int index = 0;
        // Only the length of vehiclePrices matters here; each index is owned if its OwnedTankIndex
        // key exists.
        foreach (int nothing in vehiclePrices)
        {
            if (PlayerPrefs.HasKey(prefsPrefix + "OwnedTankIndex" + index))
            {
                isUnlocked[index] = true;
            }
            else
            {
                isUnlocked[index] = false;
            }
            index++;
        }

        //#################################################################################
    }

    void Update()
    {
        carIndex = Showroom.Instance.carIndex;
        playerCoins = MenuHandlerMainMenu.Instance.playerCoins;

        topSpeed.value = speeds[carIndex];
        accel.value = accels[carIndex];


        // Owned tanks show only the select button.
        if (isUnlocked[carIndex])
        {
            buyThisVehicle.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            selectButton.SetActive(true);
            infoLabelBg.SetActive(false);
            testDriveButton.gameObject.SetActive(false);

        }
        else
        {
            // Each enabled block runs, and a later one overwrites the price text and buy sprite
            // set by an earlier one.
            if (unlockByTime)
            {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);

                if (currentBestTime >= vehiclePrices[carIndex])
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
                }
                else
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
                }

                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);

                // A 150-second price gives 2 minutes and 30 seconds, shown as 02:30.
                int pmin = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) / 60);
                int psec = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) - pmin * 60);

                priceLabel.text = "Beat " + string.Format(format, pmin, psec) + " in Time Trial mode to unlock this car.";

            }


            if (unlockByStars)
            {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);

                // Star and cash modes both measure against playerCoins, refreshed at the top of
                // this method.
                if (playerCoins >= vehiclePrices[carIndex])
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
                }
                else
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
                }

                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);

                priceLabel.text = "Earn " + vehiclePrices[carIndex].ToString() + " stars in Time Trial mode to unlock this car.";

            }

            if (unlockByCash)
            {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);

                if (playerCoins >= vehiclePrices[carIndex])
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
                }
                else
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
                }

                testDriveButton.gameObject.SetActive(true);


                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);

                // Passes the price as argument 0 to the localized label, if one is assigned; no
                // plain-text fallback is written here.
                if (LocalizedTextArgs != null)
                {
                    LocalizedTextArgs.SetArg(vehiclePrices[carIndex].ToString(), 0);
                }

            }

            if (unlockByLevel)
            {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);

                if (unlockedLevelCount >= vehiclePrices[carIndex])
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
                }
                else
                {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
                }

                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);


                priceLabel.text = "Finish level " + vehiclePrices[carIndex].ToString() + " in Career mode to unlock this car.";
            }


           
        }

        if(unlockByLevel)
        {
            // Displays the stored count plus one against the number of menu levels.
            infoLabel.text = "Current unlocked level: " + (unlockedLevelCount +1) + " / " + MenuLevelManager.I.menuLevels.Length.ToString();
        }

        if (unlockByStars)
        {
            // Three stars per menu level set the maximum, so 8 levels read / 24.
            infoLabel.text = "Current stars earned: " + MenuHandlerMainMenu.Instance.playerCoins.ToString() + " / " + MenuLevelManager.I.menuLevels.Length * 3;

        }

        if (unlockByCash)
        {
            infoLabel.text = "Current cash earned: $" + MenuHandlerMainMenu.Instance.playerCoins.ToString();
        }
    }

    public void BuyVehicle() //called in the button's OnClick
    {
        // Only the active unlock mode's counter is tested against the price, as Update shows it.
        if ((unlockByTime && currentBestTime >= vehiclePrices[carIndex]) || (unlockByLevel && unlockedLevelCount >= vehiclePrices[carIndex]) || ((unlockByStars || unlockByCash) && playerCoins >= vehiclePrices[carIndex]))
        {
            // Converts the zero-based index to a count: tank 2 becomes 3, and unlockedTanks below
            // 3 sends the player to the rewards start screen instead of unlocking.
            int processingIndex = carIndex + 1;

            if (processingIndex > SubscriptionManager.Instance.unlockedTanks)
            {
                RewardsHandler.Instance.rewardStartScreen.SetActive(true);
                RewardsHandler.Instance.lastActiveView = menuView;
                RewardsHandler.Instance.lastActiveView.SetActive(false);
            }
            else
            {
                notEnoughCoins.SetActive(false);
                
                // Saved under the same key Start checks, and mirrored into isUnlocked so Update
                // switches to the select button on the next frame.
                PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedTankIndex" + carIndex, 1);
                
                isUnlocked[carIndex] = true;

                if (unlockByCash)
                {
                    AnalyticsManager.I.OnMenuEnable("Tank vehicle buy: " + carIndex);

                    // A balance of 1000 buying a 250 tank leaves 750, stored on the menu handler,
                    // locally and in PlayerPrefs.
                    int newCoins = MenuHandlerMainMenu.Instance.playerCoins - vehiclePrices[carIndex];
                    MenuHandlerMainMenu.Instance.playerCoins = newCoins;
                    playerCoins = newCoins;
                    PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", newCoins);

                    infoLabel.text = "Current cash earned: $" + newCoins.ToString();
                }

            }

        }
        else
        {
            if (unlockByTime)
            {
                notEnoughCoins.SetActive(true);

                int pmin = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) / 60);
                int psec = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) - pmin * 60);

                notEnoughCoins.GetComponentInChildren<Text>().text = "Reach " + string.Format(format, pmin, psec) + " in Time Trial to unlock.";
            }

            if (unlockByStars)
            {
                notEnoughCoins.SetActive(true);
                notEnoughCoins.GetComponentInChildren<Text>().text = "Needs " + vehiclePrices[carIndex].ToString() + " stars to unlock.";
            }


            if (unlockByCash)
            {
                int processingIndex = carIndex + 1;

                // Cash shortfalls never show notEnoughCoins. They open either the rewards start
                // screen or the watch view for the tank select menu, split by the same
                // subscription limit.
                if (processingIndex > SubscriptionManager.Instance.unlockedTanks)
                {
                    RewardsHandler.Instance.rewardStartScreen.SetActive(true);
                    RewardsHandler.Instance.lastActiveView = menuView;
                    RewardsHandler.Instance.lastActiveView.SetActive(false);
                }
                else
                {
                    RewardsHandler.Instance.LoadStartWatchView(MenuHandlerMainMenu.Instance.tankSelectMenu);
                }

            }

            if (unlockByLevel)
            {
                notEnoughCoins.SetActive(true);
                notEnoughCoins.GetComponentInChildren<Text>().text = "Finish level " + vehiclePrices[carIndex].ToString() + " to unlock.";
            }
        }
    }
}
