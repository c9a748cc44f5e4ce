/*
 * Starts game modes chosen in the menu. Time-trial and multiplayer hand a 1-based level number, as
 * a string, to GPGSActions after an interstitial ad. The single-player and arena modes write
 * prefixed PlayerPrefs keys (scene index, level object name, and for arenas the survival and
 * special flags), then load a named scene through the LoadScene coroutine. The keys are written
 * before the coroutine starts, so they are stored before the next scene loads. selectedLevelIndex
 * is the one piece of shared state; it is 0-based for leaderboardIds and is shifted to 1-based for
 * matches.
 */
using UnityEngine;
using System.Collections;

public class MPLevelManager : ALRORIOSingleton<MPLevelManager>
{
    public GameObject[] mpLevels;
    public string[] leaderboardIds;

    /// <summary>
    /// A 0-based index that must stay below leaderboardIds.Length for the leaderboard call. For
    /// matches it becomes index + 1, so 2 is sent as "3".
    /// </summary>
    public int selectedLevelIndex = 0;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void ShowLeaderboardForSelectedLevelIndex()
    {   
        // An index at or past the array's length throws an IndexOutOfRangeException.
        GPGSActions.I.ShowLeaderboard(leaderboardIds[selectedLevelIndex]);
    }

    public void StartTimeTrialForSelectedLevelIndex()
    {
        // Shifts the 0-based menu index to the 1-based level number, so index 0 is sent as "1".
        int level = selectedLevelIndex + 1;
        AdManager.I.DisplayInterstitial();
        GPGSActions.I.QuickSceneMatchSingle(level.ToString());
    }

    public void StartMuliplayerForSelectedLevelIndex()
    {
        int level = selectedLevelIndex + 1;
        AdManager.I.DisplayInterstitial();
        GPGSActions.I.QuickSceneMatch(level.ToString());
        // The scene is handed to GPGSActions before the quick match is started.
        GPGSActions.I.StartQuickMatch();
    }

    public void StartTimeTrialEndlessForSelectedLevelIndex()
    {
        // This mode and the ones below ignore selectedLevelIndex and always store "Level 1".
        int level = 1;
        // Each key is the VehicleList prefix plus a fixed name, so the stored values belong to
        // that prefix.
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        AdManager.I.DisplayInterstitial();
        StartCoroutine (LoadScene ("GameSceneSP_Endless"));
    }
    
    public void StartFreeForSelectedLevelIndex()
    {
        int level = 1;
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        AdManager.I.DisplayInterstitial();
        StartCoroutine (LoadScene ("GameSceneSP_Free"));
    }

    public void StartRaceForSelectedLevelIndex()
    {
        int level = 1;
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        AdManager.I.DisplayInterstitial();
        StartCoroutine (LoadScene ("GameSceneSP_Race"));
    }

    public void StartSpeedForSelectedLevelIndex()
    {
        int level = 1;
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        AdManager.I.DisplayInterstitial();
        StartCoroutine (LoadScene ("GameSceneSP_Speed"));
    }

    public void StartCrashForSelectedLevelIndex()
    {
        int level = 1;
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        AdManager.I.DisplayInterstitial();
        StartCoroutine (LoadScene ("GameSceneSP_Crash"));
    }

    /// <summary>
    /// Unlike the modes above, this one shows no ad itself; its only interstitial comes from
    /// LoadScene.
    /// </summary>
    public void StartArenaForSelectedLevelIndex()
    {
        int level = 1;
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        StartCoroutine (LoadScene ("GameSceneSP_Arena"));
    }

    public void StartArenaEndlessForSelectedLevelIndex(string sceneName)
    {
        int level = 1;
        Debug.Log ("StartArenaEndlessForSelectedLevelIndex mode...");
        // The three arena starters differ only in these flags: endless sets both to "No", survival
        // sets isSurvival to "Yes", and special sets isSpecial to "Yes".
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "isSurvival", "No");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "isSpecial", "No");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        StartCoroutine (LoadScene (sceneName));
    }

    public void StartArenaSurvival(string sceneName)
    {
        int level = 1;
        Debug.Log ("StartArenaSurvival mode...");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "isSurvival", "Yes");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "isSpecial", "No");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        StartCoroutine (LoadScene (sceneName));
    }

    public void StartArenaSpecial(string sceneName)
    {
        int level = 1;
        Debug.Log ("StartArenaSpecial mode...");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "isSurvival", "No");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "isSpecial", "Yes");
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + level);
        PlayerPrefs.SetString (VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + level);
        StartCoroutine (LoadScene (sceneName));
    }

    /// <summary>
    /// The ad is shown after a zero-length wait. The scene then loads 0.5 s of scaled time later,
    /// by name, and replaces the current scene.
    /// </summary>
    IEnumerator LoadScene(string sceneName)
    {
        yield return new WaitForSeconds(0.0f);
        AdManager.I.DisplayInterstitial();
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel (sceneName); //loads scene
    }

    /// <summary>
    /// Takes the leaderboard id directly instead of looking it up by selectedLevelIndex.
    /// </summary>
    public void ShowLeaderboardForEndless(string lid)
    {   
        GPGSActions.I.ShowLeaderboard ( lid );
    }

}
