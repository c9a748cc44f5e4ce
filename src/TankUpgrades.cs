/*
 * Applies the stats saved by TankUpgradeHandler.SaveDataForTank when the tank spawns. Start sets
 * the forward top speed, then a coroutine sets shell force and turret aim speed after a 0.1 s
 * wait. A missing key reads as 0 and leaves the component's own setting in place.
 */
using UnityEngine;
using EVP;
using System.Collections;

// Applies saved upgrade values to the tank

public class TankUpgrades : MonoBehaviour {

	/// <summary>
	/// vc is replaced by GetComponent in Start; turret and tsf are never looked up, so they come
	/// from the Inspector.
	/// </summary>
	public VehicleController vc;
    public Turret_CS turret;
    public TankShellFire tsf;

    int carIndex;

	// Use this for initialization
	void Start () {
        carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");

        vc = GetComponent<VehicleController> ();

        float currentSpeedUpgradeValue = 0;

        if ( PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "TankSpeedValue_" + carIndex.ToString() )) {
            currentSpeedUpgradeValue =
                PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "TankSpeedValue_" + carIndex.ToString() );
        }
        Debug.Log("currentSpeedUpgradeValue=" + currentSpeedUpgradeValue);

        // Zero means no saved value, so the controller keeps its own speed.
        if (currentSpeedUpgradeValue != 0 ) {
            vc.maxSpeedForward = currentSpeedUpgradeValue;
        }

        StartCoroutine(ApplyUpgradeValues());
    }

    IEnumerator ApplyUpgradeValues() {
        yield return new WaitForSeconds(0.1f);
        float currentForceUpgradeValue = 0;
        float currentAimUpgradeValue = 0;

        // The car index is re-read after the wait, and the earlier value is kept if the key is
        // missing.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "CarIndex")) {
            carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
        }
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "ShootForceValue_" + carIndex.ToString())) {
            currentForceUpgradeValue =
                PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "ShootForceValue_" + carIndex.ToString());
        }
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "AimSpeedValue_" + carIndex.ToString())) {
            currentAimUpgradeValue = 
                PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "AimSpeedValue_" + carIndex.ToString() );
        }

        // Both values must be nonzero for either to apply, so if only one was saved, neither
        // changes.
        if ( currentForceUpgradeValue != 0 && currentAimUpgradeValue != 0 ) {
            tsf.shellForce = currentForceUpgradeValue;
            turret.turretDegreesPerSecond = currentAimUpgradeValue;
        }
    }

}
