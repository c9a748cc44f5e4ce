using UnityEngine;

/// <summary>
/// The career levels shown in the menu, and how many of them the player has unlocked.
/// </summary>
public class MenuLevelManager : ALRORIOSingleton<MenuLevelManager>
{
    public GameObject[] menuLevels;
    public int unlockedLevelCount;

    void Start()
    {
        unlockedLevelCount = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "unlockedLevelCount");
    }
}
