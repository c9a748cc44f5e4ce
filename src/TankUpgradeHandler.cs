/*
 * Runs the tank upgrade panel for the selected vehicle. PullData reads the active car index and
 * coin count from MenuHandlerMainMenu and the three saved upgrade counts from PlayerPrefs, then
 * fills the sliders, buy icons and price labels. Each Upgrade method spends coins, raises one
 * count, saves that count and the coin total at once, and redraws. SaveDataForTank turns the
 * counts into final stat values that TankUpgrades reads at spawn. PullData has to run first,
 * because every array lookup uses the selectedCarIndex it sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankUpgradeHandler : MonoBehaviour {

    [Header("References")]
    public Slider speedSlider;
    public Slider forceSlider;
    public Slider aimSpeedSlider;
    public Text speedPriceLabel;
    public Text forcePriceLabel;
    public Text aimPriceLabel;
    public Image speedBuyImage;
    public Image forceBuyImage;
    public Image aimBuyImage;
    public Sprite maxOutImage;
    public Sprite noBuyImage;
    public Sprite buyImage;

    /// <summary>
    /// Base stat per vehicle, indexed by selectedCarIndex. Each array needs an entry for every car
    /// index the menu can select, or the lookups throw IndexOutOfRangeException.
    /// </summary>
    [Header("Starting Values")]
    public float[] startingTopSpeeds;
    public float[] startingShootForces;
    public float[] startingAimSpeeds;

    [Header("Debug")]
    public int selectedCarIndex;
    public int playerCash;
    public int currentSpeedUpgradeIndex;
    public int currentForceUpgradeIndex;
    public int currentAimSpeedUpgradeIndex;
    [Header("Max Values")]
    public float maxTopSpeed;
    public float maxShootForce;
    public float maxAimSpeed;
    /// <summary>
    /// Purchase cap shared by all three stats: a purchase is refused once a count reaches this
    /// value.
    /// </summary>
    public int maxUpgrades;

    /// <summary>
    /// Amount added per purchase, so a stat is its starting value plus factor times count.
    /// </summary>
    [Header("Upgrade Factors")]
    public float topSpeedUpgFactor;
    public float shootForceUpgFactor;
    public float aimSpeedUpgFactor;

    /// <summary>
    /// Prices are per vehicle, not per level, so every purchase of a stat for a given car costs the
    /// same.
    /// </summary>
    [Header("Price Settings")]
    public int[] priceTopSpeed;
    public int[] priceShootForce;
    public int[] priceAimSpeed;

    public void PullData() {
        selectedCarIndex = MenuHandlerMainMenu.Instance.activeCarIndex; 
        playerCash = MenuHandlerMainMenu.Instance.playerCoins;

        // PlayerPrefs.GetInt returns 0 for a missing key, so a car with no purchases starts at
        // count 0. Each key is the VehicleList prefix, a stat name and the car index, e.g. prefix
        // + "TankSpeedIndex_2".
        currentSpeedUpgradeIndex =
            PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "TankSpeedIndex_" + selectedCarIndex.ToString());

        currentForceUpgradeIndex =
            PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "ShootIndex_" + selectedCarIndex.ToString());

        currentAimSpeedUpgradeIndex =
            PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "AimIndex_" + selectedCarIndex.ToString());

        // Sliders go first because SetSliderValues also refreshes the buy icons, which need the
        // counts and cash loaded above.
        SetSliderValues();
        SetNextUpgradePrices();
    }

    /// <summary>
    /// With startingTopSpeeds[car] = 20, topSpeedUpgFactor = 2 and count 3, the speed slider shows
    /// 26. Unity clamps any value above maxValue. Speed and force snap to whole numbers; aim speed
    /// keeps fractions.
    /// </summary>
    public void SetSliderValues() {
        speedSlider.wholeNumbers = true;
        speedSlider.maxValue = maxTopSpeed;
        speedSlider.value = startingTopSpeeds[selectedCarIndex] + topSpeedUpgFactor * currentSpeedUpgradeIndex;
        
        forceSlider.wholeNumbers = true;
        forceSlider.maxValue = maxShootForce;
        forceSlider.value = startingShootForces[selectedCarIndex] + shootForceUpgFactor * currentForceUpgradeIndex;

        aimSpeedSlider.wholeNumbers = false;
        aimSpeedSlider.maxValue = maxAimSpeed;
        aimSpeedSlider.value = 
            startingAimSpeeds[selectedCarIndex] + aimSpeedUpgFactor * currentAimSpeedUpgradeIndex;

        SetIcons();
    }

    /// <summary>
    /// Checks each stat in order. It is buyable when below the cap and cash covers the price.
    /// Otherwise it shows max-out when at or over the cap, and no-buy when the player lacks cash.
    /// Because the cap is checked before cash, a maxed stat shows max-out even when it is
    /// affordable. Only the Button component is toggled, so the image stays visible.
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

        //ShOOT FORCE Icons
        if (currentForceUpgradeIndex < maxUpgrades && playerCash >= priceShootForce[selectedCarIndex]) {
            forceBuyImage.sprite = buyImage;
            forceBuyImage.GetComponent<Button>().enabled = true;
        }
        else if (currentForceUpgradeIndex >= maxUpgrades) {
            forceBuyImage.sprite = maxOutImage;
            forceBuyImage.GetComponent<Button>().enabled = false;
        }
        else if (playerCash <= priceShootForce[selectedCarIndex]) {
            forceBuyImage.sprite = noBuyImage;
            forceBuyImage.GetComponent<Button>().enabled = false;
        }

        //AIM SPEED Icons
        if (currentAimSpeedUpgradeIndex < maxUpgrades && playerCash >= priceAimSpeed[selectedCarIndex] ) {
            aimBuyImage.sprite = buyImage;
            aimBuyImage.GetComponent<Button>().enabled = true;
        }
        else if (currentAimSpeedUpgradeIndex >= maxUpgrades) {
            aimBuyImage.sprite = maxOutImage;
            aimBuyImage.GetComponent<Button>().enabled = false;
        }
        else if (playerCash <= priceAimSpeed[selectedCarIndex]) {
            aimBuyImage.sprite = noBuyImage;
            aimBuyImage.GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// Shows the per-car price with a dollar sign, e.g. "$500".
    /// </summary>
    public void SetNextUpgradePrices() {
        speedPriceLabel.text = "$" + priceTopSpeed[selectedCarIndex];
        forcePriceLabel.text = "$" + priceShootForce[selectedCarIndex];
        aimPriceLabel.text = "$" + priceAimSpeed[selectedCarIndex];
    }


    /// <summary>
    /// Repeats the icon's checks, so a purchase is refused here even if the button was clicked. On
    /// success, the new count and the reduced coin total are written to PlayerPrefs immediately.
    /// The stat value itself is saved only by SaveDataForTank.
    /// </summary>
    public void UpgradeTopSpeed() {
        if( playerCash >= priceTopSpeed[selectedCarIndex] 
          && currentSpeedUpgradeIndex < maxUpgrades ) {
            int newUpgIndex = currentSpeedUpgradeIndex + 1;
            currentSpeedUpgradeIndex++;

            Debug.Log(VehicleList.Instance.getPrefsPrefix() + "TankSpeedIndex_" + selectedCarIndex.ToString() + ", upgIndex: " + newUpgIndex);

            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "TankSpeedIndex_" + selectedCarIndex.ToString(), newUpgIndex);

            // Coins are deducted on the shared menu instance and playerCash is re-read from it,
            // which keeps the two equal.
            MenuHandlerMainMenu.Instance.playerCoins -= priceTopSpeed[selectedCarIndex];
            playerCash = MenuHandlerMainMenu.Instance.playerCoins;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCash);

            // Redraws the sliders and, through SetIcons, the buy buttons for the new cash and
            // count.
            SetSliderValues();
        }
    }

    /// <summary>
    /// Same flow as UpgradeTopSpeed, for shoot force under the ShootIndex_ key.
    /// </summary>
    public void UpgradeShootForce() {
        if (playerCash >= priceShootForce[selectedCarIndex]
          && currentForceUpgradeIndex < maxUpgrades) {
            int newUpgIndex = currentForceUpgradeIndex + 1;
            currentForceUpgradeIndex++;

            Debug.Log(VehicleList.Instance.getPrefsPrefix() + "ShootIndex_" + selectedCarIndex.ToString() + ", upgIndex: " + newUpgIndex);

            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "ShootIndex_" + selectedCarIndex.ToString(), newUpgIndex);

            MenuHandlerMainMenu.Instance.playerCoins -= priceShootForce[selectedCarIndex];
            playerCash = MenuHandlerMainMenu.Instance.playerCoins;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCash);

            SetSliderValues();
        }
    }

    /// <summary>
    /// Same flow as UpgradeTopSpeed, for aim speed under the AimIndex_ key.
    /// </summary>
    public void UpgradeAimSpeed() {
        if (playerCash >= priceAimSpeed[selectedCarIndex]
          && currentAimSpeedUpgradeIndex < maxUpgrades) {
            int newUpgIndex = currentAimSpeedUpgradeIndex + 1;
            currentAimSpeedUpgradeIndex++;

            Debug.Log(VehicleList.Instance.getPrefsPrefix() + "AimIndex_" + selectedCarIndex.ToString() + ", upgIndex: " + newUpgIndex);

            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "AimIndex_" 
                + selectedCarIndex.ToString(), newUpgIndex);
            
            MenuHandlerMainMenu.Instance.playerCoins -= priceAimSpeed[selectedCarIndex];
            playerCash = MenuHandlerMainMenu.Instance.playerCoins;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", playerCash);

            SetSliderValues();
        }

    }

    /// <summary>
    /// Writes the final stats as floats, using the slider formula. TankUpgrades reads these value
    /// keys, not the counts. Unlike the slider display, the values are not clamped to the max
    /// fields.
    /// </summary>
    public void SaveDataForTank() {
        //Speed
        float topSpeedUpgradeValue =
            startingTopSpeeds[selectedCarIndex] + topSpeedUpgFactor * currentSpeedUpgradeIndex;

        PlayerPrefs.SetFloat(VehicleList.Instance.getPrefsPrefix() + "TankSpeedValue_" + selectedCarIndex.ToString(), 
            topSpeedUpgradeValue);

        //Shoot Force
        float shootForceUpgradeValue =
            startingShootForces[selectedCarIndex] + shootForceUpgFactor * currentForceUpgradeIndex;

        PlayerPrefs.SetFloat(VehicleList.Instance.getPrefsPrefix() + "ShootForceValue_" + selectedCarIndex.ToString(), 
            shootForceUpgradeValue);

        //Aim Speed
        float aimSpeedUpgradeValue =
            startingAimSpeeds[selectedCarIndex] + aimSpeedUpgFactor * currentAimSpeedUpgradeIndex;

        PlayerPrefs.SetFloat(VehicleList.Instance.getPrefsPrefix() + "AimSpeedValue_" + selectedCarIndex.ToString(), aimSpeedUpgradeValue);

        Debug.Log("Setting " + topSpeedUpgradeValue + " top speed, " + shootForceUpgradeValue + 
            " shoot force, " + aimSpeedUpgradeValue + " aimSpeed FINAL values...");
    }
}
