using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The career levels shown in the menu. Level i (from 0) can be picked once unlockedLevelCount is
/// at least i, so the first level is always open.
/// </summary>
public class MenuLevelManager : ALRORIOSingleton<MenuLevelManager>
{
    public GameObject[] menuLevels;
    public int unlockedLevelCount;

    void Start()
    {
        unlockedLevelCount = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "unlockedLevelCount");

        for (int i = 0; i < menuLevels.Length; i++)
        {
            if (menuLevels[i].GetComponent<Button>())
            {
                menuLevels[i].GetComponent<Button>().interactable = i <= unlockedLevelCount;
            }
        }
    }
}
