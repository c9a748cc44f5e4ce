using UnityEngine;

/// <summary>
/// Takes the level chosen in the menu and activates it among SimpleLevelManager's levels. Done in
/// Awake, so both values are set before any other script's Start reads them.
/// </summary>
public class SimulatorManager : ALRORIOSingleton<SimulatorManager>
{
    public string currentLevelName;
    public GameObject currentActiveLevel;

    void Awake()
    {
        currentLevelName = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName");

        GameObject selected = null;
        foreach (GameObject level in SimpleLevelManager.I.levels)
        {
            if (level.name == currentLevelName)
            {
                selected = level;
            }
        }

        // With no level of that name, the levels and the Inspector's currentActiveLevel stay as
        // they are.
        if (selected == null)
        {
            Debug.Log("No level named " + currentLevelName);
            return;
        }

        foreach (GameObject level in SimpleLevelManager.I.levels)
        {
            level.SetActive(level == selected);
        }
        currentActiveLevel = selected;
    }
}
