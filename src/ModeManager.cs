/*
 * Holds the current game mode as a ModeType and stores its integer value in PlayerPrefs under
 * VehicleList's prefix plus a fixed key. Start loads the saved mode back.
 */
using UnityEngine;

public class ModeManager : MonoBehaviour
{
    private static ModeManager _Instance;

    public static ModeManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<ModeManager>();
            }

            return _Instance;
        }
    }

    public ModeType activeGameMode;
    public int modeIndex;

    // Start is called before the first frame update
    void Start()
    {
        LoadModeIndex();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetActiveMode(ModeType mode)
    {
        activeGameMode = mode;
        SaveModeIndex((int)mode);
    }

    public void SetActiveModeByIndex(int modeIndex)
    {
        // Casting an int to ModeType accepts any value, so a number with no matching member is
        // still stored and saved.
        activeGameMode = (ModeType)(modeIndex);
        SaveModeIndex(modeIndex);
    }

    public ModeType GetActiveMode()
    {
        return activeGameMode;
    }

    void SaveModeIndex(int index)
    {
        modeIndex = index;
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "activeGameMode", index);
    }

    void LoadModeIndex()
    {
        Debug.Log("LoadModeIndex()");
        // A missing key reads as 0, so the first run starts in ArenaEndless.
        modeIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "activeGameMode");
        activeGameMode = (ModeType)modeIndex;
    }

    /// <summary>
    /// Saved modes are member positions, so reordering or inserting members changes what stored
    /// values mean.
    /// </summary>
    public enum ModeType
    {
        ArenaEndless,
        ArenaSurvival,
        TankMode,
        TankRunMode,
        MechMode,
        MultiplayerMode,
        BigVsSmallMode,
        WarMode,
        BigVehicleMode,
    }
}
