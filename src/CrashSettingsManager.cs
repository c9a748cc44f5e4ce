/*
 * Holds the opponent count and spawn delay for three crash modes (tank, car and survival) and
 * stores them in PlayerPrefs under keys that start with the vehicle list's prefix. Start loads
 * each saved value, or saves the inspector default if no value exists yet. Update copies all six
 * values into their labels every frame. Each Set method takes true to step up or false to step
 * down. It changes its value by one, clamps it to that mode's range and saves it immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrashSettingsManager : MonoBehaviour
{
    public Text oppCountLabel;
    public Text spawnDelayLabel;

    public Text oppCountLabelCar;
    public Text spawnDelayLabelCar;

    public Text oppCountLabelSurvival;
    public Text spawnDelayLabelSurvival;

    /// <summary>
    /// These are the tank values. The min and max pairs limit only the button steps, not values
    /// loaded from PlayerPrefs.
    /// </summary>
    [Header("TANK")]
    public int opponentCount=4;
    public float spawnDelay=7;

    public int minOppCount = 2;
    public int maxOppCount = 9;

    public float minSpawnDelay = 5f;
    public float maxSpawnDelay = 10f;



    /// <summary>
    /// These are the car values, used and saved the same way as the tank values under keys ending
    /// in Car.
    /// </summary>
    [Header("CAR")]
    public int opponentCountCar=3;
    public float spawnDelayCar=7;

    public int minOppCountCar = 2;
    public int maxOppCountCar = 9;

    public float minSpawnDelayCar = 5f;
    public float maxSpawnDelayCar = 10f;

    [Header("Survival")]
    public int opponentCountSurvival=4;
    public float spawnDelaySurvival=7;

    public int minOppCountSurvival = 2;
    public int maxOppCountSurvival = 9;

    public float minSpawnDelaySurvival = 5f;
    public float maxSpawnDelaySurvival = 10f;

    void Start()
    {
        // Every setting follows the same pattern: read the saved value if the key exists,
        // otherwise write the current default so later reads find it.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsTank"))
        {
            opponentCount = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsTank");
        }
        else
        {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsTank", opponentCount);
        }

        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayTank"))
        {
            // Delays are stored as ints, so an inspector default of 7.6 is saved as 8 and read
            // back as 8.
            spawnDelay = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayTank");
        }
        else
        {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayTank", Mathf.RoundToInt(spawnDelay));
        }


        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsCar"))
        {
            opponentCountCar = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsCar");
        }
        else
        {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsCar", opponentCountCar);
        }

        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayCar"))
        {
            spawnDelayCar = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayCar");
        }
        else
        {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayCar", Mathf.RoundToInt(spawnDelayCar));
        }

        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsSurvival"))
        {
            opponentCountSurvival = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsSurvival");
        }
        else
        {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsSurvival", opponentCountSurvival);
        }

        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_spawnDelaySurvival"))
        {
            spawnDelaySurvival = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelaySurvival");
        }
        else
        {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelaySurvival", Mathf.RoundToInt(spawnDelaySurvival));
        }
    }

    void Update()
    {
        // Labels are refreshed every frame rather than only on change, so they also show values
        // changed from elsewhere.
        oppCountLabel.text = opponentCount.ToString();
        spawnDelayLabel.text = spawnDelay.ToString();

        oppCountLabelCar.text = opponentCountCar.ToString();
        spawnDelayLabelCar.text = spawnDelayCar.ToString();

        oppCountLabelSurvival.text = opponentCountSurvival.ToString();
        spawnDelayLabelSurvival.text = spawnDelaySurvival.ToString();
    }

    /// <summary>
    /// Example with the defaults 2 and 9: stepping up from 9 gives 10, which clamps back to 9, and
    /// stepping down from 2 gives 1, which clamps back to 2.
    /// </summary>
    public void SetOpponentCountCar(bool increase)
    {
        if(increase)
        {
            opponentCountCar +=1;

            if(opponentCountCar >=maxOppCountCar)
            {
                opponentCountCar = maxOppCountCar;
            }
        }
        else
        {
            opponentCountCar -=1;

            if(opponentCountCar <=minOppCountCar)
            {
               opponentCountCar = minOppCountCar;
            }
        }

        // The value is saved on every press, whether or not the clamp changed it.
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsCar", opponentCountCar);
    }

    /// <summary>
    /// The survival count is stepped and clamped like the car count, against its own limits.
    /// </summary>
    public void SetOpponentCountSurvival(bool increase)
    {
        if(increase)
        {
            opponentCountSurvival +=1;

            if(opponentCountSurvival >=maxOppCountSurvival)
            {
                opponentCountSurvival = maxOppCountSurvival;
            }
        }
        else
        {
            opponentCountSurvival -=1;

            if(opponentCountSurvival <=minOppCountSurvival)
            {
               opponentCountSurvival = minOppCountSurvival;
            }
        }

        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsSurvival", opponentCountSurvival);
    }

    /// <summary>
    /// This is the tank count; its key ends in Tank, which is the key Start reads back.
    /// </summary>
    public void SetOpponentCount(bool increase)
    {
        if(increase)
        {
            opponentCount +=1;

            // A loaded value above the maximum, such as 12, drops straight to maxOppCount on the
            // next increase, since 13 >= 9.
            if(opponentCount >=maxOppCount)
            {
                opponentCount = maxOppCount;
            }
        }
        else
        {
            opponentCount -=1;

            if(opponentCount <=minOppCount)
            {
               opponentCount = minOppCount;
            }
        }

        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsTank", opponentCount);
    }

    /// <summary>
    /// The tank delay steps by whole seconds between minSpawnDelay and maxSpawnDelay, which default
    /// to 5 and 10.
    /// </summary>
    public void SetDelayValue(bool increase)
    {
        if(increase)
        {
            spawnDelay +=1;

            if(spawnDelay >=maxSpawnDelay)
            {
                spawnDelay = maxSpawnDelay;
            }
        }
        else
        {
            spawnDelay -=1;

            if(spawnDelay <=minSpawnDelay)
            {
                spawnDelay = minSpawnDelay;
            }
        }

        // The delay is rounded for the int key, matching how Start saves the default.
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayTank", Mathf.RoundToInt(spawnDelay));
    }

     /// <summary>
     /// The survival delay uses the same step, clamp and save as the tank delay.
     /// </summary>
     public void SetDelayValueSurvival(bool increase)
    {
        if(increase)
        {
            spawnDelaySurvival +=1;

            if(spawnDelaySurvival >=maxSpawnDelaySurvival)
            {
                spawnDelaySurvival = maxSpawnDelaySurvival;
            }
        }
        else
        {
            spawnDelaySurvival -=1;

            if(spawnDelaySurvival <=minSpawnDelaySurvival)
            {
                spawnDelaySurvival = minSpawnDelaySurvival;
            }
        }

        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelaySurvival", Mathf.RoundToInt(spawnDelaySurvival));
    }

    /// <summary>
    /// The car delay uses the same step, clamp and save as the tank delay.
    /// </summary>
    public void SetDelayValueCar(bool increase)
    {
        if(increase)
        {
            spawnDelayCar +=1;

            if(spawnDelayCar >=maxSpawnDelayCar)
            {
                spawnDelayCar = maxSpawnDelayCar;
            }
        }
        else
        {
            spawnDelayCar -=1;

            if(spawnDelayCar <=minSpawnDelayCar)
            {
                spawnDelayCar = minSpawnDelayCar;
            }
        }

        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayCar", Mathf.RoundToInt(spawnDelayCar));
    }
}
