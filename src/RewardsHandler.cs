/*
 * Hands out coins for watching rewarded videos, with a cooldown kept across launches. Start reads
 * the last reward time from PlayerPrefs, stores the elapsed seconds in total and counts app
 * launches. Every button that registers afterwards recomputes canWatch by comparing total with
 * differenceInSeconds. A finished Unity Ads video credits and saves the coins, stamps the reward
 * time and turns watching off. A separate test-drive flow selects a car, shows a rewarded video
 * and, once it finishes, opens the level selection for the active mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class RewardsHandler : MonoBehaviour
{

    #region Singleton

    private static RewardsHandler _Instance;

    /// <summary>
    /// On first use, finds the first RewardsHandler in the scene and caches it. With none present
    /// it returns null, which callers test before use.
    /// </summary>
    public static RewardsHandler Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<RewardsHandler>();
            }
            return _Instance;
        }
    }
    #endregion

    public bool useUnity;

    public bool canWatch;
    public int rewardAmount;
    public AudioClip rewardClip;
    public GameObject rewardStartScreen;
    public GameObject rewardOKView;
    public GameObject rewardNOKView;
    public GameObject lastActiveView;

    public List<GameObject> rewardScreens = new List<GameObject>();
    public List<GameObject> rewardButtons = new List<GameObject>();

    /// <summary>
    /// Seconds since the last reward. Only Start and TriggerReward write it, so it does not grow
    /// while the game runs.
    /// </summary>
    int total;
    int currentTimesLoaded;

    /// <summary>
    /// Cooldown in seconds. With 10800, a reward taken at 12:00 allows the next one from 15:00, as
    /// measured the next time Start runs.
    /// </summary>
    public int differenceInSeconds = 10800;

    void Start()
    {
        DateTime lastReward = GetPrefString();
        DateTime now = DateTime.Now;

        total = CalcTimeDiff(now, lastReward);

        Debug.Log("Diff in seconds between: " + now + " and " + lastReward + " === " + total + " seconds.");

        // A missing key reads as 0, so the first launch stores 1.
        currentTimesLoaded = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "timesLoaded");
        currentTimesLoaded++;
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "timesLoaded", currentTimesLoaded);
    }

    /// <summary>
    /// Starts the reward video.
    /// </summary>
    public void StartRewardVideo()
    {
        // Only the Unity Ads branch routes its result to HandleShowResult, which credits the
        // coins. If AdManager's video isn't ready, nothing is shown.
        if (!useUnity)
        {   
            if (AdManager.I.isRewardedReady)
            {
                AdManager.I.ShowRewardedVideo();
            }
        }
        else {
            ShowUnityRewardedAd();
        }

        // Logged whether or not a video was actually shown.
        Debug.Log("Reward Ad Show...");
    }

    /// <summary>
    /// Triggers the reward.
    /// </summary>
    public void TriggerReward()
    {
        rewardStartScreen.SetActive(false);
        rewardOKView.SetActive(true);
        SoundEffects(rewardClip);
        MenuHandlerMainMenu.Instance.playerCoins += rewardAmount;
        // Coins are added in memory, shown on the label, then saved under the prefixed PlayerCoins
        // key.
        MenuHandlerMainMenu.Instance.coinsLabel.text = MenuHandlerMainMenu.Instance.playerCoins.ToString();
        // SAVE
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", MenuHandlerMainMenu.Instance.playerCoins);

        // Blocks further rewards this session (also for buttons that register later) and writes the
        // reward time so the cooldown carries over restarts.
        canWatch = false;
        total = 0;

        // The stamp is stored as day.month.year.hour.minute.second, the order GetPrefString
        // parses.
        writePrefString(SetPrefString(DateTime.Now));
    }

    /// <summary>
    /// Triggers the reward.
    /// </summary>
    public void TriggerRewardAfterPurchase(int amount)
    {
        SoundEffects(rewardClip);
        MenuHandlerMainMenu.Instance.playerCoins += amount;
        // D6 pads the label to six digits, so 1500 coins show as 001500. This path leaves canWatch
        // and the reward time untouched.
        MenuHandlerMainMenu.Instance.coinsLabel.text = MenuHandlerMainMenu.Instance.playerCoins.ToString("D6");
        // SAVE
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", MenuHandlerMainMenu.Instance.playerCoins); 

    }

    private void SoundEffects(AudioClip sfxClip)
    {
        // A temporary child object plays the clip in 2D at 0.8 volume and is destroyed after the
        // clip's length.
        GameObject tempGO = new GameObject(sfxClip.name); // create the temp object
        tempGO.AddComponent<AudioSource>();
        tempGO.transform.parent = transform;
        tempGO.transform.localPosition = Vector3.zero;
        tempGO.GetComponent<AudioSource>().spatialBlend = 0.0f;
        tempGO.GetComponent<AudioSource>().volume = 0.8f;
        tempGO.GetComponent<AudioSource>().clip = sfxClip; // define the clip
        tempGO.GetComponent<AudioSource>().Play(); // start the sound
        Destroy(tempGO, sfxClip.length); // destroy object after clip duration
    }

    public void RegisterButton(GameObject button)
    {
        // There is no duplicate check, so the same button can be added more than once. Each call
        // recomputes canWatch.
        rewardButtons.Add(button);
        CheckButtonsStatus();
    }

    public void RegisterScreen(GameObject screen)
    {
        rewardScreens.Add(screen);
    }

    private void CheckButtonsStatus()
    {
        // Exactly reaching the cooldown counts: with the default cooldown, total 10800 gives
        // canWatch true.
        if (total >= differenceInSeconds)
        {
            canWatch = true;
        }
        else
        {
            canWatch = false;
        }
    }

    public DateTime GetPrefString()
    {
        // A stored value with fewer than six parts, or with a non-numeric part, throws.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime")) {
            string stored = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime");
            string[] fields = stored.Split('.');
            int year = int.Parse(fields[2]);
            int month = int.Parse(fields[1]);
            int day = int.Parse(fields[0]);
            int hour = int.Parse(fields[3]);
            int min = int.Parse(fields[4]);
            int sec = int.Parse(fields[5]);

            return new DateTime(year, month, day, hour, min, sec);
        }
        else {
            // Without a stored stamp, a fixed past time is returned. It is far enough back that
            // the first launch exceeds the cooldown.
            return new DateTime(2017, 1, 1, 0, 0, 0);
        }
    }

    public string SetPrefString(DateTime t)
    {
        int year = t.Year;
        int month = t.Month;
        int day = t.Day;
        int hour = t.Hour;
        int min = t.Minute;
        int sec = t.Second;

        // Parts are not zero-padded: 9:05:07 gives hour, minute and second parts 9.5.7, which
        // int.Parse reads back unchanged.
        return day+"."+month+"."+year+"."+hour+"."+min+"."+sec;
    }

    public void writePrefString(string s)
    {
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime", s);
    }

    /// <summary>
    /// Whole seconds from before to now, whatever the month lengths: 31 Mar 23:00 to 1 Apr 01:00
    /// gives 7200.
    /// </summary>
    public int CalcTimeDiff(DateTime now, DateTime before)
    {
        // The cast truncates toward zero. A stored time later than now gives a negative total,
        // which stays below the cooldown.
        return (int)(now - before).TotalSeconds;
    }

    /// <summary>
    /// Loads the start watch view.
    /// </summary>
    /// <param name="lastView">Last view.</param>
    public void LoadStartWatchView(GameObject lastView)
    {
        // The start screen is shown first, then the passed view is hidden and remembered in
        // lastActiveView.
        rewardStartScreen.SetActive(true);
        lastActiveView = lastView;
        lastView.SetActive(false);
    }

    public void ShowUnityRewardedAd()
    {
        // When the rewardedVideo placement isn't ready, nothing is shown and no callback runs.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void ShowUnityAd()
    {
        // Plain videos are skipped for subscribers and for the first three launches:
        // currentTimesLoaded 3 returns early, while 4 can show.
        if (AdManager.I.isSubscribed) {
            return;
        }
        if (currentTimesLoaded <= 3) {
            return;
        }
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
            return;
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished video credits the reward; skipped and failed results just log.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                TriggerReward();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    private void HandleShowResultTestDrive(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                LoadLevelSelectionBasedOnGameType();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void ShowUnityRewardedAdTestDrive()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResultTestDrive };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void TestDriveVideo(bool isBig) {
        // isBig picks the big-car index and SelectBigCar. The car is selected before the video, so
        // it stays selected even if the video is skipped.
        int tmpCarIndex = Showroom.Instance.carIndex;

        if (isBig) {
            tmpCarIndex = Showroom.Instance.carBigIndex;
        }

        if (!isBig)
        {
            MenuHandlerMainMenu.Instance.SelectCar(tmpCarIndex);
        }
        else
        {
            MenuHandlerMainMenu.Instance.SelectBigCar(tmpCarIndex);
        }
        ShowUnityRewardedAdTestDrive();
    }

    private void LoadLevelSelectionBasedOnGameType()
    {
        // Each listed mode maps to one level-selection menu. A mode in none of the lists opens no
        // menu, but the testDrive flag is still set.
        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.ArenaEndless ||
            ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode ||
            ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
        {
            MenuHandlerMainMenu.Instance.EnableMenu(MenuHandlerMainMenu.Instance.levelSelectionEndless);
        }

        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.ArenaSurvival ||
            ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankRunMode)
        {
            MenuHandlerMainMenu.Instance.EnableMenu(MenuHandlerMainMenu.Instance.levelSelectionSurvival);
        }

        if (ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode)
        {
            MenuHandlerMainMenu.Instance.EnableMenu(MenuHandlerMainMenu.Instance.levelSelectionHunt);
        }

        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "testDrive", 1);

    }

}
