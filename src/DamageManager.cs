/*
 * Tracks damage to one vehicle, player or AI, in two ways: a count of detached parts and an
 * integer damage total. Either one can kill an AI. Start counts the parts, sets the per-event
 * damage step from the game mode, applies the player's saved upgrades and paint, registers AI
 * opponents with SimulatorManager, and can raise the impact and part force thresholds. DeductPart
 * and JustAddDamage raise the totals, send cash messages for AI hits during play and show smoke
 * and fire. On an AI's death they start its timed removal: collisions stop after 5 seconds, parts
 * are destroyed after 10 and the vehicle 5 seconds later.
 */
using System;
using System.Collections;
using System.Globalization;
using EVP;
using UnityEngine;

public class DamageManager : MonoBehaviour
{
    public bool isAI;
    public bool isDead;

    public GameObject[] parts;
    /// <summary>
    /// Set from parts.Length in Start. ArenaManager reads it half a second later to set its slider
    /// ranges.
    /// </summary>
    public int totalParts;
    public int detachedParts;

    [Header("Deform HP Variables")]
    public bool useDeform;

    /// <summary>
    /// When this is set, the minVelocity, looseForce and breakForce below are added at start to
    /// VehicleDamage and to every part, rather than used on their own.
    /// </summary>
    public bool overrideDamageValues;
    public float minVelocity;
    public float looseForce;
    public float breakForce;

    public GameObject smokeParticle;
    public GameObject impactParticle;
    public GameObject fireParticle;
    public GameObject explodeParticle;

    /// <summary>
    /// Grows by addedDamage for each part or hit. The player's resist upgrade can raise maxDamage.
    /// </summary>
    public int currentDamage;
    public int maxDamage=1000;

    ArenaEndlessManager aem;

    /// <summary>
    /// The per-event damage step, chosen in Start from whether this is an AI and from the game
    /// mode.
    /// </summary>
    public int addedDamage;
    public int damageModifierAI = 1;
    public int damageModifierPlayer = 3;

    void Start()
    {
        totalParts = parts.Length;
        detachedParts = 0;

        if (isAI) { fireParticle.SetActive(false); }
        if (isAI) { explodeParticle.SetActive(false); }

        // aem is read only for specialMode, so SimulatorManager's object must carry an
        // ArenaEndlessManager before any damage arrives.
        aem = SimulatorManager.I.GetComponent<ArenaEndlessManager>();

        smokeParticle.SetActive(false);

        if (!isAI)
        {
            // Upgrades run before the override block further down. With useDeform off, a saved
            // resist value first becomes breakForce and is then added to each part's breakForce.
            ApplyUpgradeValues();
            ApplyColorValues();
        }

        if (isAI)
            SimulatorManager.I.gameObject.SendMessage("RegisterOpponent", SendMessageOptions.DontRequireReceiver);



        // The AI and player branches apply the same additions: minVelocity to VehicleDamage, and
        // looseForce and breakForce to every part.
        if (overrideDamageValues)
        {

            if (isAI)
            {
                VehicleDamage vehicleDamage = this.gameObject.GetComponent<VehicleDamage>();

                vehicleDamage.minVelocity = vehicleDamage.minVelocity + minVelocity;

                foreach (GameObject part in parts)
                {
                    part.gameObject.GetComponent<DetachablePart>().looseForce += looseForce;
                    part.gameObject.GetComponent<DetachablePart>().breakForce += breakForce;
                }
            }

            if (!isAI)
            {
                VehicleDamage vehicleDamage = this.gameObject.GetComponent<VehicleDamage>();

                vehicleDamage.minVelocity = vehicleDamage.minVelocity + minVelocity;

                foreach (GameObject part in parts)
                {
                    part.gameObject.GetComponent<DetachablePart>().looseForce += looseForce;
                    part.gameObject.GetComponent<DetachablePart>().breakForce += breakForce;
                }
            }
        }

        if (isAI) 
        { 
            // Example with maxDamage 1000: an AI in tank or mech mode, at 77 per hit, dies on the
            // 13th hit (1001 > 950). Any other AI, at 37 per hit, needs 26 hits (962).
            if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode)
            {
                addedDamage = 77; 
            }
            else
            {
                addedDamage = 37; 
            }
        } 

        else 
        { 
            addedDamage = 29; 
        }
    }

    IEnumerator CheckCorrectHealth()
    {
        while(!isDead)
        {
            yield return new WaitForSeconds(2);
        }
    }

    void ApplyUpgradeValues()
    {
        // Upgrades apply only outside tank and mech modes. Big-vehicle modes read the big car
        // index and keys starting with Big. All values are stored per car index and default to 0
        // when missing.
        if (ModeManager.Instance.activeGameMode != ModeManager.ModeType.TankMode && ModeManager.Instance.activeGameMode != ModeManager.ModeType.MechMode)
        {
            //get car index
            int carIndex = 0;
            float speedValue = 0;
            float forceValue = 0;
            float resistValue = 0;

            if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
            {
                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "CarBigIndex"))
                {
                    carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarBigIndex");
                }
            }
            else
            {
                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "CarIndex"))
                {
                    carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
                }
            }

            if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
            {
                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "BigSpeedValue_" + carIndex.ToString()))
                {
                    speedValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "BigSpeedValue_" + carIndex.ToString());
                }

                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "BigForceValue_" + carIndex.ToString()))
                {
                    forceValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "BigForceValue_" + carIndex.ToString());
                }

                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "BigResistValue_" + carIndex.ToString()))
                {
                    resistValue =
                        PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "BigResistValue_" + carIndex.ToString());
                }
            }
            else
            {
                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "SpeedValue_" + carIndex.ToString()))
                {
                    speedValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "SpeedValue_" + carIndex.ToString());
                }

                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "ForceValue_" + carIndex.ToString()))
                {
                    forceValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "ForceValue_" + carIndex.ToString());
                }

                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "ResistValue_" + carIndex.ToString()))
                {
                    resistValue =
                        PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "ResistValue_" + carIndex.ToString());
                }
            }

            // Speed and force replace the controller values only when both were saved as non-zero,
            // so a half-set upgrade changes neither.
            if (forceValue != 0 && speedValue != 0)
            {
                this.gameObject.GetComponent<VehicleController>().maxSpeedForward = speedValue;
                this.gameObject.GetComponent<VehicleController>().maxDriveForce = forceValue;
            }

            // The resist value goes to one of two places. Without deformation it becomes the part
            // break force. With deformation each 0.01 adds one to maxDamage, so 2.5 adds 250 for a
            // limit of 1250.
            if (!useDeform)
            {
                this.breakForce = resistValue;
            }

            if (useDeform)
            {
                Debug.Log("Applying additional maxDamage: " + maxDamage + ", + " + Mathf.CeilToInt(resistValue * 100));
                maxDamage = maxDamage + Mathf.CeilToInt(resistValue * 100);
            }
        }
    }

    /// <summary>
    /// This adds to the current values instead of setting them, so repeated calls stack.
    /// ArenaManager calls it once after its start delay when overridePlayerData is set.
    /// </summary>
    public void OverridePlayerValues(float vel, float looseF, float breakF)
    {
        VehicleDamage vehicleDamage = this.gameObject.GetComponent<VehicleDamage>();

        vehicleDamage.minVelocity = vehicleDamage.minVelocity + vel;

        foreach (GameObject part in parts)
        {
            part.gameObject.GetComponent<DetachablePart>().looseForce += looseF;
            part.gameObject.GetComponent<DetachablePart>().breakForce += breakF;


        }
    }

    /// <summary>
    /// Works like OverridePlayerValues, and also raises engine torque and anti-roll on an
    /// SAICSmartAICar when one is attached.
    /// </summary>
    public void OverrideAIValues(float vel, float looseF, float breakF, float torque, float antiroll)
    {
        VehicleDamage vehicleDamage = this.gameObject.GetComponent<VehicleDamage>();

        vehicleDamage.minVelocity = vehicleDamage.minVelocity + vel;

        SAICSmartAICar aiCar = this.gameObject.GetComponent<SAICSmartAICar>();

        if(aiCar)
        {
            aiCar.engineTorque = aiCar.engineTorque + torque;
            aiCar.antiRoll = aiCar.antiRoll + antiroll;
        }

        foreach (GameObject part in parts)
        {
            part.gameObject.GetComponent<DetachablePart>().looseForce += looseF;
            part.gameObject.GetComponent<DetachablePart>().breakForce += breakF;


        }
    }

    /// <summary>
    /// Counts one lost part and also adds one damage step, so the part count and the damage total
    /// rise together.
    /// </summary>
    public void DeductPart()
    {
        detachedParts++;

        currentDamage += addedDamage;

        // Cash is sent only for an AI's parts before the last one, and only while it is alive, the
        // game is running and special mode is off.
        if (detachedParts < totalParts && !isDead && isAI && GameManager.I.inGame && !aem.specialMode)
            SimulatorManager.I.gameObject.SendMessage("AddCashForPartDeducted", 40, SendMessageOptions.DontRequireReceiver);

        //only for ai
        if (isAI && (detachedParts > (totalParts - 2)))
        {
            if(aem.specialMode) {this.StartCoroutine(DelayedKinematic());}
            else { this.StartCoroutine(DelayedKinematic()); }

            if (isAI) { explodeParticle.SetActive(true); }
            if (isAI) { fireParticle.SetActive(true); }
            isDead = true;

            this.StartCoroutine(RemoveBodyDelayed());
        }
    }

    public void JustAddDamage()
    {
        // In TankRunMode the step is ten times larger: 290 per hit for the player and 370 for an
        // AI.
        if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankRunMode)
        {
            currentDamage += addedDamage*10;
        }
        else
        {
            currentDamage += addedDamage;
        }

        if (currentDamage < maxDamage && !isDead && isAI && GameManager.I.inGame && !aem.specialMode)
            SimulatorManager.I.gameObject.SendMessage("AddCashForPartDeducted", 96, SendMessageOptions.DontRequireReceiver);

        //for smoke
        if (currentDamage >= Mathf.CeilToInt(maxDamage / 2))
        {
            // maxDamage / 2 is integer division done before CeilToInt, so 1001 gives 500. Nothing
            // here turns the smoke off once it is shown.
            smokeParticle.SetActive(true);
        }

        // Within 100 of maxDamage, the player gets the offer to watch a video for health, once per
        // arena round.
        if (!isAI && currentDamage > maxDamage -100)
        {
            // Example: with maxDamage 1000 and 29 per hit, the player first reaches this on the
            // 32nd hit, since 928 > 900.
            ArenaEndlessManager.Instance.WatchVideoForHealth();
        }
        //for kill
        if (isAI && currentDamage > maxDamage - 50)
        {
            // An AI dies once its damage passes maxDamage minus 50. As in DeductPart, the body
            // keeps colliding for 5 seconds before it goes kinematic.
            if(aem.specialMode) {this.StartCoroutine(DelayedKinematic());}
            else { this.StartCoroutine(DelayedKinematic()); }

            if (isAI) { explodeParticle.SetActive(true); }
            if (isAI) { fireParticle.SetActive(true); }
            isDead = true;

            this.StartCoroutine(RemoveBodyDelayed());
        }
    }

    /// <summary>
    /// Freezes the dead body in place after 5 seconds: it stops colliding, and physics no longer
    /// moves it.
    /// </summary>
    IEnumerator DelayedKinematic()
    {
        yield return new WaitForSeconds(5f);
        this.gameObject.GetComponent<Rigidbody>().detectCollisions = false;
        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
    }

    /// <summary>
    /// Parts are destroyed first, at 10 seconds, and the vehicle itself 5 seconds later, 15 seconds
    /// after death.
    /// </summary>
    IEnumerator RemoveBodyDelayed()
    {
        yield return new WaitForSeconds(10);

        foreach (GameObject part in parts)
        {
            Destroy(part);
        }

        yield return new WaitForSeconds(5);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Paints the player's body with the saved color of the chosen car, outside tank and mech
    /// modes. If no color is saved, nothing changes.
    /// </summary>
    void ApplyColorValues()
    {
        int carIndex = 0;
        string colorArray = string.Empty;

        if (ModeManager.Instance.activeGameMode != ModeManager.ModeType.TankMode && ModeManager.Instance.activeGameMode != ModeManager.ModeType.MechMode)
        {
            //get car index
            if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
            {
                carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarBigIndex");

                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "current_color_carBigIndex_" + carIndex))
                {
                    colorArray = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "current_color_carBigIndex_" + carIndex);
                }
            }
            else
            {
                carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");

                if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "current_color_carIndex_" + carIndex))
                {
                    colorArray = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "current_color_carIndex_" + carIndex);
                }
            }


        }

        Debug.Log("colorArray = " + colorArray);

        if (colorArray != string.Empty)
        {
            // The saved color is comma-separated red, green and blue with dot decimals, read the
            // same in every culture.
            string[] colorArrays = colorArray.Split(new char[] { ',' });

            Color colorOfBody;

            colorOfBody = new Color(float.Parse(colorArrays[0], CultureInfo.InvariantCulture), float.Parse(colorArrays[1], CultureInfo.InvariantCulture), float.Parse(colorArrays[2], CultureInfo.InvariantCulture));

            Renderer[] renderers;

            // Renderers are taken from the meshes VehicleDamage holds, one per mesh and in the
            // same order.
            renderers = new Renderer[this.gameObject.GetComponent<VehicleDamage>().meshes.Length];

            int i = 0;
            foreach (MeshFilter meshfilter in this.gameObject.GetComponent<VehicleDamage>().meshes)
            {
                renderers[i] = meshfilter.gameObject.GetComponent<MeshRenderer>();
                i++;
            }

            if (renderers.Length > 0)
            {
                foreach (MeshRenderer obj in renderers)
                {
                    foreach (Material mat in obj.materials)
                    {
                        // Only car-paint materials are recolored. Bumpers and side panels, matched
                        // by object name, keep their own color.
                        if (mat.shader.name == "3DAutosports/Car Paint")
                        {
                            if(obj.gameObject.name.Contains("Bumper") || obj.gameObject.name.Contains("SidePanel"))
                            {
                                //do not change
                                continue;
                            }
                            else
                            {
                                mat.SetColor("_Color", colorOfBody);
                            }
                        }
                    }
                }
            }
        }
    }

    public void AddDamage(int amount = 50)
    {
        JustAddDamage();
    }
}
