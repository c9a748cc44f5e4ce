/*
 * Runs a garage upgrade panel for one car at a time, picked by selectedCarIndex, which indexes
 * every per-car array. PullData copies the menu's coins into playerCash, loads the car's three
 * saved upgrade levels and then redraws the sliders, prices and hint. Each Upgrade method checks
 * cash and the level cap, raises one level, saves it, takes the price from MenuHandlerMainMenu's
 * coins and saves those, then redraws the sliders and icons. SaveDataForSelectedVehicle turns the
 * current levels into stat values for the match to read.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Garage upgrade panel: reads saved upgrade levels per car, shows them on sliders, sells one level
/// per click and writes the final stat values that a match reads later. UpgradeHandler (cars) and
/// BigUpgradeHandler (big cars) are this shop on their own keys, so neither is found as the other.
/// </summary>
public class UpgradeShop : MonoBehaviour {

    /// <summary>
    /// Starts every upgrade key after the prefs prefix: "" for cars, "Big" for big cars.
    /// </summary>
    protected virtual string KeyPrefix { get { return ""; } }

    [Header("References")]
    public Slider speedSlider;
    public Slider forceSlider;
    public Slider resistanceSlider;
    public Text speedPriceLabel;
    public Text forcePriceLabel;
    public Text resistancePriceLabel;
    public Image speedBuyImage;
    public Image forceBuyImage;
    public Image resistBuyImage;
    public Sprite maxOutImage;
    public Sprite noBuyImage;
    public Sprite buyImage;
    public Text hintLabel;

    [Header("Debug")]
    public int selectedCarIndex;
    /// <summary>
    /// A copy of MenuHandlerMainMenu.Instance.playerCoins, refreshed by PullData and after each
    /// purchase; the buy checks read this copy, not the menu's value.
    /// </summary>
    public int playerCash;
    public int currentSpeedUpgradeIndex;
    public int currentForceUpgradeIndex;
    public int currentResistanceUpgradeIndex;
    [Header("Max Values")]
    public float maxTopSpeed;
    public float maxDriveForce;
    public float maxResistance;
    /// <summary>
    /// Caps each of the three levels on its own; a level at or above it shows maxOutImage and
    /// cannot be bought.
    /// </summary>
    public int maxUpgrades;
    [Header("Starting Values")]
    public float[] startingTopSpeeds;
    public float[] startingDriveForces;
    public float[] startingResistances;

    [Header("Upgrade Factors")]
    public float topSpeedUpgFactor;
    public float driveForceUpgFactor;
    public float resistanceUpgFactor;

    [Header("Price Settings")]
    public int[] priceTopSpeed;
    public int[] priceDriveForce;
    public int[] priceResistance;

    [Header("Hints")]
    public string[] hints;

    public int baitCarIndex = 5;

    // Start is called before the first frame update
    void Start() {
        
    }

    /// <summary>
    /// Reads keys built as prefs prefix, KeyPrefix, stat name and car index, such as "SpeedIndex_2"
    /// for cars or "BigSpeedIndex_2" for big cars after the prefix; a key never saved reads as
    /// level 0.
    /// </summary>
    public void PullData() {
        playerCash = MenuHandlerMainMenu.Instance.playerCoins;

        currentSpeedUpgradeIndex =
            PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "SpeedIndex_" + selectedCarIndex.ToString());

        currentForceUpgradeIndex =
            PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ForceIndex_" + selectedCarIndex.ToString());

        currentResistanceUpgradeIndex =
            PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ResistIndex_" + selectedCarIndex.ToString());

        SetSliderValues();
        SetNextUpgradePrices();
        SetHint();
    }

    /// <summary>
    /// Only the fields are reset; the saved levels stay in PlayerPrefs until the next PullData
    /// reads them again.
    /// </summary>
    public void BackToShowRoom() {
        currentSpeedUpgradeIndex = 0;
        currentForceUpgradeIndex = 0;
        currentResistanceUpgradeIndex = 0;
    }

    /// <summary>
    /// Each slider shows start plus factor times level: a starting top speed of 100, a factor of 5
    /// and level 3 show 115, against the slider's maximum of maxTopSpeed.
    /// </summary>
    public void SetSliderValues() {
        speedSlider.wholeNumbers = true;
        speedSlider.maxValue = maxTopSpeed;
        speedSlider.value = startingTopSpeeds[selectedCarIndex] + topSpeedUpgFactor * currentSpeedUpgradeIndex;
        
        forceSlider.wholeNumbers = true;
        forceSlider.maxValue = maxDriveForce;
        forceSlider.value = startingDriveForces[selectedCarIndex] + driveForceUpgFactor * currentForceUpgradeIndex;

        // Speed and force snap to whole numbers, while resistance keeps fractions so fractional
        // factor steps still show.
        resistanceSlider.wholeNumbers = false;
        resistanceSlider.maxValue = maxResistance;
        resistanceSlider.value = 
            startingResistances[selectedCarIndex] + resistanceUpgFactor * currentResistanceUpgradeIndex;

        SetIcons();
    }

    /// <summary>
    /// For each stat the first branch wins when a level is left and cash covers the price;
    /// otherwise a capped stat shows maxOutImage, and an uncapped one that cannot be paid shows
    /// noBuyImage. Both of the latter disable the Button.
    /// </summary>
    public void SetIcons() {
        //SPEED icons
        if( currentSpeedUpgradeIndex < maxUpgrades && playerCash >= priceTopSpeed[selectedCarIndex] ) {
            speedBuyImage.sprite = buyImage;
            speedBuyImage.GetComponent<Button>().enabled = true;
        }
        else if( currentSpeedUpgradeIndex >= maxUpgrades ) {
            speedBuyImage.sprite = maxOutImage;
            speedBuyImage.GetComponent<Button>().enabled = false;
        }
        else if (playerCash <= priceTopSpeed[selectedCarIndex]) {
            speedBuyImage.sprite = noBuyImage;
            speedBuyImage.GetComponent<Button>().enabled = false;
        }

        //DRIVE FORCE Icons
        if (currentForceUpgradeIndex < maxUpgrades && playerCash >= priceDriveForce[selectedCarIndex]) {
            forceBuyImage.sprite = buyImage;
            forceBuyImage.GetComponent<Button>().enabled = true;
        }
        else if (currentForceUpgradeIndex >= maxUpgrades) {
            forceBuyImage.sprite = maxOutImage;
            forceBuyImage.GetComponent<Button>().enabled = false;
        }
        else if (playerCash <= priceDriveForce[selectedCarIndex]) {
            forceBuyImage.sprite = noBuyImage;
            forceBuyImage.GetComponent<Button>().enabled = false;
        }

        //RESISTANCE Icons
        if (currentResistanceUpgradeIndex < maxUpgrades && playerCash >= priceResistance[selectedCarIndex] ) {
            resistBuyImage.sprite = buyImage;
            resistBuyImage.GetComponent<Button>().enabled = true;
        }
        else if (currentResistanceUpgradeIndex >= maxUpgrades) {
            resistBuyImage.sprite = maxOutImage;
            resistBuyImage.GetComponent<Button>().enabled = false;
        }
        else if (playerCash <= priceResistance[selectedCarIndex]) {
            resistBuyImage.sprite = noBuyImage;
            resistBuyImage.GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// The labels show the car's one price per stat, which stays the same after a purchase.
    /// </summary>
    public void SetNextUpgradePrices() {
        speedPriceLabel.text = "$" + priceTopSpeed[selectedCarIndex];
        forcePriceLabel.text = "$" + priceDriveForce[selectedCarIndex];
        resistancePriceLabel.text = "$" + priceResistance[selectedCarIndex];
    }

    public void SetHint() {
        // With an empty hints array this picks 0, and the check below leaves the label as it was.
        int selHintIndex = UnityEngine.Random.Range(0, hints.Length);

        if( hints.Length > 0 ) {
            hintLabel.text = "Hint: " + hints[selHintIndex];
        }
    }

    /// <summary>
    /// Reads "Car" + KeyPrefix + "Index" after the prefs prefix ("CarIndex" or "CarBigIndex"); it
    /// returns the index and leaves selectedCarIndex unchanged.
    /// </summary>
    public int GetSelectedCarIndex() {
        return PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "Car" + KeyPrefix + "Index");
    }

    /// <summary>
    /// A click with too little cash or at the cap does nothing; both checks repeat the icon rules
    /// in case the button is still enabled.
    /// </summary>
    public void UpgradeTopSpeed() {
        if( playerCash >= priceTopSpeed[selectedCarIndex] 
          && currentSpeedUpgradeIndex < maxUpgrades ) {
            int newUpgIndex = currentSpeedUpgradeIndex + 1;
            currentSpeedUpgradeIndex++;

            Debug.Log(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "SpeedIndex_" + selectedCarIndex.ToString() + ", upgIndex: " + newUpgIndex);

            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "SpeedIndex_" + selectedCarIndex.ToString(), newUpgIndex);

            // The coins are lowered on the menu first and copied back, so the menu and this panel
            // hold the same total before it is saved under "PlayerCoins".
            MenuHandlerMainMenu.Instance.playerCoins -= priceTopSpeed[selectedCarIndex];
            playerCash = MenuHandlerMainMenu.Instance.playerCoins;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCash);

            // SetSliderValues also calls SetIcons, so the lower cash can turn the other stats'
            // buttons to noBuyImage.
            SetSliderValues();
        }
    }

    public void UpgradeDriveForce() {
        if (playerCash >= priceDriveForce[selectedCarIndex]
          && currentForceUpgradeIndex < maxUpgrades) {
            int newUpgIndex = currentForceUpgradeIndex + 1;
            currentForceUpgradeIndex++;

            Debug.Log(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ForceIndex_" + selectedCarIndex.ToString() + ", upgIndex: " + newUpgIndex);

            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ForceIndex_" + selectedCarIndex.ToString(), newUpgIndex);

            MenuHandlerMainMenu.Instance.playerCoins -= priceDriveForce[selectedCarIndex];
            playerCash = MenuHandlerMainMenu.Instance.playerCoins;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCash);

            SetSliderValues();
        }
    }

    public void UpgradeResistance() {
        if (playerCash >= priceResistance[selectedCarIndex]
          && currentResistanceUpgradeIndex < maxUpgrades) {
            int newUpgIndex = currentResistanceUpgradeIndex + 1;
            currentResistanceUpgradeIndex++;

            Debug.Log(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ResistIndex_" + selectedCarIndex.ToString() + ", upgIndex: " + newUpgIndex);

            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ResistIndex_" 
                + selectedCarIndex.ToString(), newUpgIndex);

            MenuHandlerMainMenu.Instance.playerCoins -= priceResistance[selectedCarIndex];
            playerCash = MenuHandlerMainMenu.Instance.playerCoins;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCash);

            SetSliderValues();
        }
    }

    /// <summary>
    /// Writes the final values, not levels, under the SpeedValue_, ForceValue_ and ResistValue_
    /// keys after KeyPrefix (BigSpeedValue_ and so on for big cars); must run before the match loads
    /// for the upgrades to apply.
    /// </summary>
    public void SaveDataForSelectedVehicle() {
        //Speed
        float topSpeedUpgradeValue =
            startingTopSpeeds[selectedCarIndex] + topSpeedUpgFactor * currentSpeedUpgradeIndex;

        // Level 3 with a start of 100 and a factor of 5 saves 115 under "SpeedValue_" plus the car
        // index; levels bought after this call are not in the values until it runs again.
        PlayerPrefs.SetFloat(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "SpeedValue_" + selectedCarIndex.ToString(),
            topSpeedUpgradeValue);

        //Drive Force
        float driveForceUpgradeValue =
            startingDriveForces[selectedCarIndex] + driveForceUpgFactor * currentForceUpgradeIndex;

        PlayerPrefs.SetFloat(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ForceValue_" + selectedCarIndex.ToString(),
            driveForceUpgradeValue);

        //Resistance
        float resistUpgradeValue =
            startingResistances[selectedCarIndex] + resistanceUpgFactor * currentResistanceUpgradeIndex;

        PlayerPrefs.SetFloat(VehicleList.Instance.getPrefsPrefix() + KeyPrefix + "ResistValue_" + selectedCarIndex.ToString(),
            resistUpgradeValue);

        Debug.Log(KeyPrefix + ": Setting " + topSpeedUpgradeValue + " top speed, " + driveForceUpgradeValue + " drive force, " + resistUpgradeValue + 
            " resistance FINAL values...");
    }

}
