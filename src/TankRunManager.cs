/*
 * Scene singleton that holds the tank-run flag and mirrors it into PlayerPrefs under a key built
 * from the vehicle list's prefix.
 */
using UnityEngine;

public class TankRunManager : MonoBehaviour {


    private static TankRunManager _Instance;
    public static TankRunManager Instance
    {
        get
        {
            // The scene is searched only while nothing is cached, so every access searches again
            // until an instance exists.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TankRunManager>();
            }

            return _Instance;
        }
    }

    public bool isTankRunMode;


    void Start( )
    {
        
    }

    public void SetTankRunMode(bool state)
    {

        isTankRunMode = state;

        if (state)
        {
            PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "tankRun", "Yes");
        }
        else
        {
            PlayerPrefs.DeleteKey(VehicleList.Instance.getPrefsPrefix() + "tankRun");
        }
        
    }
}
