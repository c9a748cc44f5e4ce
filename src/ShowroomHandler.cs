/*
 * Drives the car showroom's unlock UI. Start loads progress counters and per-car ownership from
 * PlayerPrefs under the VehicleList prefix. Update redraws the buy, select, price and info widgets
 * each frame for the car Showroom currently shows, and BuyVehicle runs when the buy button is
 * clicked. The unlockBy flags choose which counter is compared with vehiclePrices: best time,
 * unlocked level count, or playerCoins for both stars and cash. Ownership is kept both in
 * isUnlocked and in OwnedCarIndex keys, and a purchase sets both so the next Update shows the
 * select button; purchases past SubscriptionManager's unlockedCars open the rewards screen
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;


//--------------------------------------------------------------
// Main controller to unlock new cars.
//--------------------------------------------------------------

public class ShowroomHandler : MonoBehaviour 
{
	/// <summary>
	/// Cached by the Instance getter on first use; nothing else in this class assigns it.
	/// </summary>
	static ShowroomHandler _Instance;

    public bool unlockByTime;
    public bool unlockByLevel;
    public bool unlockByStars;
    public bool unlockByCash;


	public int[] arenaForbiddenCarIDs;
    public int[] highwayForbiddenCarIDs;

    public GameObject selectButton, cantSelectThisVehicle, buyThisVehicle, notEnoughCoins;
    public Text priceLabel, infoLabel;
    
    private int playerCoins;

    /// <summary>
    /// Overwritten every Update from Showroom.Instance, so BuyVehicle acts on the car shown in the
    /// last frame.
    /// </summary>
    public int carIndex;

    /// <summary>
    /// Per-car unlock threshold whose unit follows the active flag: seconds of best time, stars,
    /// cash, or a level number. Its length also sets how many ownership keys Start checks.
    /// </summary>
    public int[] vehiclePrices;
    
    private bool forbidden;


    public Camera showroomCamera;
	

	int timesPlayed;
	/// <summary>
	/// Pads minutes and seconds to two digits each, e.g. 1 and 5 become 01:05.
	/// </summary>
	public const string format = "{0:00}:{1:00}";
	
	/// <summary>
	/// Read once in Start; Update and BuyVehicle compare it with vehiclePrices without reloading
	/// it.
	/// </summary>
	int currentBestTime;
	float bestTimeSec, bestTimeMin;

    public Sprite buyOn, buyOff;

    public GameObject infoLabelBg;


    /// <summary>
    /// Parallel to vehiclePrices and must be at least as long, since Start writes one entry per
    /// price.
    /// </summary>
    public bool[] isUnlocked;

    public GameObject vehicleStats;
    public Slider topSpeed, accel;

    /// <summary>
    /// Slider values indexed by carIndex, so both need an entry for every car the showroom can
    /// show.
    /// </summary>
    public float[] speeds, accels;

    /// <summary>
    /// Also read only in Start; the info label shows it plus one as the current level.
    /// </summary>
    int unlockedLevelCount;
    public GameObject menuView;

    UpgradeHandler uh;

    public GameObject writeButton;

    public Button testDriveButton;
    public LeanLocalizedTextArgs LocalizedTextArgs;
    

	public static ShowroomHandler Instance
	{
		// Falls back to a scene search when nothing is cached, and returns null if no instance
		// exists.
		get
		{
			if( null == _Instance )
			{
				_Instance = FindObjectOfType<ShowroomHandler>();
			}
			
			return _Instance;
		}
	}

    void Awake ()
    {
        string prefsPrefix = VehicleList.Instance.getPrefsPrefix();
        // Seeds ownership of car 0. Start checks only that the key exists, so the first car is
        // always marked unlocked, and Awake runs before any Start, so the key is in place in time.
        if (!PlayerPrefs.HasKey(prefsPrefix + "OwnedCarIndex0"))
        {
            PlayerPrefs.SetInt(prefsPrefix + "OwnedCarIndex0", 1); 
        }
    }

   void Start ()
    {
        // Needed only in cash mode, to tell whether the shown car is the bait car.
        uh = FindObjectOfType<UpgradeHandler>();


		playerCoins = MenuHandlerMainMenu.Instance.playerCoins;
		string prefsPrefix = VehicleList.Instance.getPrefsPrefix();

		string key = prefsPrefix + "_timesPlayedEndless";
		timesPlayed = PlayerPrefs.GetInt(key);

        unlockedLevelCount = PlayerPrefs.GetInt(prefsPrefix + "unlockedLevelCount");


		currentBestTime = PlayerPrefs.GetInt(prefsPrefix + "_currentBestTime");



        if (unlockByTime)
        {
            // Splits the stored seconds into whole minutes and leftover seconds: 125 gives 2 and
            // 5, shown as 02:05.
            bestTimeMin = Mathf.FloorToInt(float.Parse(currentBestTime.ToString()) / 60);
            bestTimeSec = Mathf.FloorToInt(float.Parse(currentBestTime.ToString()) - bestTimeMin * 60);

            // Set once here; Update rewrites infoLabel only for the level, stars and cash flags.
            infoLabel.text = "Current best Time Trial time: " + string.Format(format, bestTimeMin, bestTimeSec);
        }
        

        //########################################### Loading Owned Vehicles
        int index = 0;
        // Walks vehiclePrices only for its length. A car counts as owned when its OwnedCarIndex
        // key exists at all, whatever the stored value.
        foreach (int nothing in vehiclePrices)
        {
            if (PlayerPrefs.HasKey(prefsPrefix + "OwnedCarIndex" + index))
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
        // Follows the showroom's current selection each frame, then reads every per-car array at
        // that index.
        carIndex = Showroom.Instance.carIndex;
        playerCoins = MenuHandlerMainMenu.Instance.playerCoins;

        topSpeed.value = speeds[carIndex];
        accel.value = accels[carIndex];


        // An owned car hides the buy, price, write and test-drive widgets and shows only the
        // select button.
        if (isUnlocked[carIndex])
        {
            writeButton.SetActive(false);
            buyThisVehicle.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            selectButton.SetActive(true);
            infoLabelBg.SetActive(false);
            testDriveButton.gameObject.SetActive(false);

        }
        else
        {
            // The flags are not exclusive: each enabled block below runs in turn, so with several
            // set, the last one's price text and sprite win.
            if (unlockByTime)
            {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);

                // The sprite only signals whether the counter already meets the price; BuyVehicle
                // checks the click again on its own.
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

                // Same minute/second split as Start: a price of 95 gives 1 and 35, shown as 01:35.
                int pmin = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) / 60);
                int psec = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) - pmin * 60);

                priceLabel.text = "Beat " + string.Format(format, pmin, psec) + " in Time Trial mode to unlock this car.";

            }


            if (unlockByStars)
            {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);

                // Stars share the playerCoins counter with cash mode, refreshed at the top of this
                // method.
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


                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);

                // Test drive is offered only for locked cars in cash mode.
                testDriveButton.gameObject.SetActive(true);

                // The bait car swaps the buy and test-drive buttons for the write button. In
                // BigVehicleMode it is priced like any other car.
                if(uh.selectedCarIndex == uh.baitCarIndex
                    && ModeManager.Instance.activeGameMode != ModeManager.ModeType.BigVehicleMode)
                {
                    priceLabel.text = "Write about your favorite car to be added!";
                    buyThisVehicle.gameObject.SetActive(false);
                    writeButton.SetActive(true);
                    testDriveButton.gameObject.SetActive(false);
                }
                else
                {

                    // The localized price label takes the price as argument 0; without an args
                    // component, priceLabel keeps whatever text it had.
                    if (LocalizedTextArgs != null)
                    {
                        LocalizedTextArgs.SetArg(vehiclePrices[carIndex].ToString(), 0);
                    }

                    writeButton.SetActive(false);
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

        // Info labels are rewritten every frame, owned or not, so they track coin changes made
        // elsewhere.
        if(unlockByLevel)
        {
            // Shows the stored count plus one, e.g. a count of 4 with 10 menu levels reads 5 / 10.
            infoLabel.text = "Current unlocked level: " + (unlockedLevelCount +1) + " / " + MenuLevelManager.I.menuLevels.Length.ToString();
        }

        if (unlockByStars)
        {
            // The maximum is three stars per menu level: 10 levels give 30.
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
            // carIndex is zero-based while unlockedCars is a count. Car 3 becomes 4 and needs
            // unlockedCars of at least 4 to be bought here; otherwise the rewards start screen
            // replaces menuView.
            int processingIndex = carIndex + 1;

            if (processingIndex > SubscriptionManager.Instance.unlockedCars)
            {
                RewardsHandler.Instance.rewardStartScreen.SetActive(true);
                RewardsHandler.Instance.lastActiveView = menuView;
                RewardsHandler.Instance.lastActiveView.SetActive(false);
            }
            else
            {
                notEnoughCoins.SetActive(false);
                
                // Same key Start checks, so the car stays owned after a reload.
                PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex" + carIndex, 1);
                
                isUnlocked[carIndex] = true;

                if (unlockByCash)
                {
                    AnalyticsManager.I.OnMenuEnable("Car vehicle buy: " + carIndex);

                    // Deducts from the shared menu total and saves it: 500 coins buying a 300 car
                    // leave 200, written to PlayerCoins.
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
            // A failed purchase explains the requirement for each enabled flag; cash mode instead
            // routes to the rewards screen or the watch view.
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

                // Same count check as a successful buy. Past the subscription limit it opens the
                // rewards start screen; otherwise it opens the watch view, passing the vehicle
                // select menu.
                if (processingIndex > SubscriptionManager.Instance.unlockedCars)
                {
                    RewardsHandler.Instance.rewardStartScreen.SetActive(true);
                    RewardsHandler.Instance.lastActiveView = menuView;
                    RewardsHandler.Instance.lastActiveView.SetActive(false);
                }
                else
                {
                    RewardsHandler.Instance.LoadStartWatchView(MenuHandlerMainMenu.Instance.selectVehicleMenu);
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
