/*
 * Drives the buy and select panel for the big-vehicle showroom. Start reads progress from
 * PlayerPrefs under VehicleList's prefix and marks a car owned when its OwnedBigCarIndex key
 * exists. Every frame, Update follows Showroom's carBigIndex, fills the stat sliders, and shows
 * either the select button or the unlock controls and text for whichever unlock flags are on.
 * BuyVehicle tests that mode's counter against vehiclePrices[carIndex], which holds a time in
 * seconds, a level number, or a star or cash amount depending on the mode, and then writes
 * ownership to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class BigShowroomHandler : MonoBehaviour
{

    static BigShowroomHandler _Instance;
    /// <summary>
    /// Found with FindObjectOfType on first use and cached. It is looked up again once the cached
    /// object is destroyed, and is null if none is in the scene.
    /// </summary>
    public static BigShowroomHandler Instance {
        get {
            if (_Instance == null) {
                _Instance = FindObjectOfType<BigShowroomHandler>();
            }
            return _Instance;
        }
    }


    public bool unlockByTime;
    public bool unlockByLevel;
    public bool unlockByStars;
    public bool unlockByCash;
    public int[] arenaForbiddenCarIDs;
    public int[] highwayForbiddenCarIDs;

    public GameObject selectButton;
    public GameObject cantSelectThisVehicle;
    public GameObject buyThisVehicle;
    public GameObject notEnoughCoins;
    public Text priceLabel;
    public Text infoLabel;

    int playerCoins;
    public int carIndex;
    public int[] vehiclePrices;
    bool forbidden = false;

    public Camera showroomCamera;
    int timesPlayed;
    /// <summary>
    /// Two-digit minutes and seconds; for example, 125 seconds formats as 02:05.
    /// </summary>
    public const string format = "{0:00}:{1:00}";
    int currentBestTime;
    float bestTimeSec;
    float bestTimeMin;
    public Sprite buyOn;
    public Sprite buyOff;

    public GameObject infoLabelBg;

    /// <summary>
    /// Parallel to vehiclePrices; Start writes one entry per price, so this array must be at least
    /// that long.
    /// </summary>
    public bool[] isUnlocked;
    public GameObject vehicleStats;
    public Slider topSpeed;
    public Slider accel;
    public float[] speeds;
    public float[] accels;
	int unlockedLevelCount;

    public GameObject menuView;
    UpgradeHandler uh;
    public GameObject writeButton;
    public Button testDriveButton;
    public LeanLocalizedTextArgs LocalizedTextArgs;

    // Use this for initialization
    void Awake ()
    {
                      
    }

	void Start()
	{
        uh = GameObject.FindObjectOfType<UpgradeHandler>();
        playerCoins = MenuHandlerMainMenu.Instance.playerCoins;
		string timesPlayedKey = VehicleList.Instance.getPrefsPrefix() + "_timesPlayedEndless";
		timesPlayed = PlayerPrefs.GetInt(timesPlayedKey);

		unlockedLevelCount = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "unlockedLevelCount");

        currentBestTime = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_currentBestTime");
        if (unlockByTime) {

            // Splits the stored seconds: 125 gives 2 minutes and 125 - 120 = 5 seconds.
            bestTimeMin = Mathf.FloorToInt(float.Parse(currentBestTime.ToString()) / 60F);
            bestTimeSec = Mathf.FloorToInt(float.Parse(currentBestTime.ToString()) - bestTimeMin * 60);
            infoLabel.text = "Current best Time Trial time: " + string.Format(format, bestTimeMin, bestTimeSec);
        }

        int index = 0;
        foreach (int position in vehiclePrices) {
            // Only the key's presence matters; BuyVehicle stores 1, but the value is never read
            // here.
            if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedBigCarIndex" + index.ToString())) {
                isUnlocked[index] = true;
            } else {
                isUnlocked[index] = false;
            }
            index++;
        }
    }

    void Update()
    {
        // Read every frame, so speeds, accels, isUnlocked and vehiclePrices must all cover every
        // index Showroom can report.
        carIndex = Showroom.Instance.carBigIndex;

        // Refreshed each frame; BuyVehicle compares against this cached copy.
        playerCoins = MenuHandlerMainMenu.Instance.playerCoins;

        topSpeed.value = speeds[carIndex];
        accel.value = accels[carIndex];

        // An owned car shows only the select button; the buy, price, info background, write and
        // test-drive controls are hidden.
        if (isUnlocked[carIndex]) {
            writeButton.SetActive(false);
            buyThisVehicle.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            selectButton.gameObject.SetActive(true);
            infoLabelBg.SetActive(false);
            testDriveButton.gameObject.SetActive(false);
        } else {

            // The mode blocks are independent ifs, so with several flags on, the later block's
            // sprite and price text win.
            if (unlockByTime) {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);
                // Unlocks when the stored best time is at least the target, both in seconds.
                if (currentBestTime >= vehiclePrices[carIndex]) {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
                } else {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
                }
                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);
                // The target time is split into minutes and seconds the same way Start splits the
                // best time.
                int bestminutes = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) / 60F);
				int bestseconds = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) - bestminutes * 60);
                priceLabel.text = "Beat " + string.Format(format, bestminutes, bestseconds) + " in Time Trial mode to unlock this car.";
            }
            if (unlockByStars) {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);
                if (playerCoins >= vehiclePrices[carIndex]) {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
                } else {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
                }
                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);
                priceLabel.text = "Earn " + vehiclePrices[carIndex].ToString() + " stars in Time Trial mode to unlock this car.";
            }
            if (unlockByCash) {
                buyThisVehicle.gameObject.SetActive(true);
                infoLabelBg.SetActive(true);
                if (playerCoins >= vehiclePrices[carIndex]) {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
                } else {
                    buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
                }
                testDriveButton.gameObject.SetActive(true);
                selectButton.SetActive(false);
                priceLabel.gameObject.SetActive(true);
                // For the car that UpgradeHandler marks as its bait index, the write button
                // replaces the buy button.
                if (uh.selectedCarIndex == uh.baitCarIndex) {
                    priceLabel.text = "Write about your favorite car to be added!";
                    buyThisVehicle.gameObject.SetActive(false);
                    writeButton.SetActive(true);
                } else {
                    if (LocalizedTextArgs != null) {
                        // Fills argument 0 of the localized price text with the price.
                        LocalizedTextArgs.SetArg(vehiclePrices[carIndex].ToString(), 0);
                    }
                    writeButton.SetActive(false);
                }
            }
			if (unlockByLevel) {
				buyThisVehicle.gameObject.SetActive(true);
				infoLabelBg.SetActive(true);
				if (unlockedLevelCount >= vehiclePrices[carIndex]) {
					buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOn;
				} else {
					buyThisVehicle.gameObject.GetComponentInChildren<Image>().sprite = buyOff;
				}
				selectButton.SetActive(false);
				priceLabel.gameObject.SetActive(true);
				priceLabel.text = "Finish level " + vehiclePrices[carIndex].ToString() + " in Career mode to unlock this car.";
			}
        }
		if (unlockByLevel) {
			// Shows the next level to play: with 4 levels unlocked, the label reads 5 / total.
			infoLabel.text = "Current unlocked level: " + (unlockedLevelCount+1).ToString() + " / " + MenuLevelManager.I.menuLevels.Length.ToString();
		}
		if (unlockByStars) {
			// The maximum shown allows three stars per menu level.
			infoLabel.text = "Current stars earned: " + MenuHandlerMainMenu.Instance.playerCoins.ToString() + " / " + MenuLevelManager.I.menuLevels.Length * 3;
		}
		if (unlockByCash) {
			infoLabel.text = "Current cash earned: $" + MenuHandlerMainMenu.Instance.playerCoins.ToString();
		}
    }

    public void BuyVehicle()
    {
        // Only the active unlock mode's counter counts: best time, unlocked level count, or
        // playerCoins (stars or cash), as Update shows them.
        if ((unlockByTime && currentBestTime >= vehiclePrices[carIndex]) ||
            (unlockByLevel && unlockedLevelCount >= vehiclePrices[carIndex]) ||
            ((unlockByStars || unlockByCash) && playerCoins >= vehiclePrices[carIndex])) {
            // Turns the index into a car count. With unlockedCars = 3, indices 0 to 2 go through,
            // and index 3 (4 > 3) opens the reward start screen instead.
            int carIndexPlus = carIndex + 1;
            if (carIndexPlus > SubscriptionManager.Instance.unlockedCars) {
                RewardsHandler.Instance.rewardStartScreen.SetActive(true);
                // The menu is recorded in lastActiveView before it is hidden.
                RewardsHandler.Instance.lastActiveView = menuView;
                RewardsHandler.Instance.lastActiveView.SetActive(false);
            } else {
                // Clears any earlier notEnoughCoins message on success.
                notEnoughCoins.SetActive(false);
                PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedBigCarIndex" + carIndex.ToString(), 1);
                isUnlocked[carIndex] = true;
                if (unlockByCash) {
                    AnalyticsManager.I.OnMenuEnable("Big vehicle buy: " + carIndex);
                    // Subtracts from the live total in MenuHandlerMainMenu rather than the cached
                    // copy, then saves it under PlayerCoins. Time, level and star modes spend
                    // nothing.
                    playerCoins = MenuHandlerMainMenu.Instance.playerCoins - vehiclePrices[carIndex];
                    MenuHandlerMainMenu.Instance.playerCoins = playerCoins;
                    PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCoins);
                    infoLabel.text = "Current cash earned: $" + playerCoins.ToString();
                }
            }
        } else {

            if (unlockByTime) {
                notEnoughCoins.SetActive(true);
                int minutes = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) / 60F);
				int seconds = Mathf.FloorToInt(float.Parse(vehiclePrices[carIndex].ToString()) - minutes * 60);
				notEnoughCoins.GetComponentInChildren<Text>().text = "Reach " + string.Format(format, minutes, seconds) + " in Time Trial to unlock.";
            }
            if (unlockByStars) {
                notEnoughCoins.SetActive(true);
                notEnoughCoins.GetComponentInChildren<Text>().text = "Needs " + vehiclePrices[carIndex].ToString() + " stars to unlock.";
            }
            // Cash mode shows no notEnoughCoins message. It opens the reward start screen for cars
            // past the subscription count, and otherwise the watch view.
            if (unlockByCash) {
                int carIndexPlus = carIndex + 1;
                if (carIndexPlus > SubscriptionManager.Instance.unlockedCars) {
                    RewardsHandler.Instance.rewardStartScreen.SetActive(true);
                    RewardsHandler.Instance.lastActiveView = menuView;
                    RewardsHandler.Instance.lastActiveView.SetActive(false);
                } else {
                    RewardsHandler.Instance.LoadStartWatchView(menuView);
                }
            }
			if (unlockByLevel) {
				notEnoughCoins.SetActive(true);
				notEnoughCoins.GetComponentInChildren<Text>().text = "Finish level " + vehiclePrices[carIndex].ToString() + " to unlock.";
			}
        }
    }
}
