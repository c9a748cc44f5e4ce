/*
 * Plays the MainMenu scene by clicking paths under M through Host.Click, then checks the active
 * panels, label texts and the PlayerPrefs the menu saves. Click asserts that every answer starts
 * with "clicked" and runs the engine 0.6 s after each click, so a panel opened by one click is
 * active before the next. Restart resets the engine and starts the host again while saved prefs
 * stay, which both Coins and the persistence checks rely on. Showroom handler fields set before
 * Showroom opens that showroom are the ones it then uses. Output captures console text for the
 * checks on logged store links and ad calls.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Store;
using UnityEngine.UI;
using Xunit;

// The main-menu jobs M1..M15, played through the example's MainMenu scene.
public class MenuTests : SceneTest
{
    /// <summary>
    /// The scene prefix for every path that Click, Active, Text and Get build.
    /// </summary>
    const string M = "MainMenu/";

    // Clicks each path (relative to MainMenu) and lets the menu run 0.6 s after each, as a player would.
    static void Click(params string[] paths)
    {
        foreach (string path in paths)
        {
            string answer = Host.Click(M + path);
            // The host's answer is the failure message, so a missing or inactive button is named
            // in the failing assert.
            Assert.True(answer.StartsWith("clicked"), answer);
            Engine.Run(0.6f);
        }
    }

    /// <summary>
    /// Uses activeInHierarchy, so an object inside a hidden panel counts as inactive even if its
    /// own flag is on.
    /// </summary>
    static bool Active(string path) { return Engine.Find(M + path).activeInHierarchy; }
    static string Text(string path) { return TextAt(M + path); }
    static int Int(string key) { return PlayerPrefs.GetInt(P(key)); }
    static string Str(string key) { return PlayerPrefs.GetString(P(key)); }
    static T Get<T>(string path) where T : Component { return Engine.Find(M + path).GetComponent<T>(); }

    // The program's next start: same prefs file, fresh engine, MainMenu loaded.
    static void Restart()
    {
        // Order matters: the engine is reset first, then the host starts and loads MainMenu, then
        // 0.6 s lets the menu start-up read the prefs.
        Engine.Reset();
        Host.Start();
        Engine.Run(0.6f);
    }

    static void Coins(int coins)
    {
        // The wallet key is written before the restart, so the menu starts with that amount, as
        // the "000200" label in M2 shows.
        PlayerPrefs.SetInt(P("PlayerCoins"), coins);
        Restart();
    }

    static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter capture = new StringWriter();
        Console.SetOut(capture);
        // Console.Out is restored in finally, so a failing action does not leave later output
        // captured.
        try { action(); } finally { Console.SetOut(old); }
        return capture.ToString();
    }

    static void Showroom(string mode) { Click("Entrance/Play", "GameType/" + mode); }

    [Fact]
    public void M1_MenusSoundMusicGraphicsAndExit()
    {
        // After 3.2 s the Wolf ambience is not playing.
        Engine.Run(3.2f);
        Assert.False(Get<AudioSource>("SFXAmbient/Wolf").isPlaying);
        // Turning off Sound and Music saves 0 to both volume keys and disables the soundtrack.
        // After Restart, the listener volume and the soundtrack are still off, so both settings
        // persist.
        Click("Entrance/Options", "Options/Sound", "Options/Music");
        Assert.Equal(0, Int("PlayerVolume"));
        Assert.Equal(0, Int("MusicVolume"));
        Assert.False(Get<AudioSource>("Soundtracks").enabled);
        Restart();
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Get<AudioSource>("Soundtracks").enabled);
        Assert.False(MenuHandlerMainMenu.Instance.soundsOn);
        Click("Entrance/Options", "Options/Music");
        Assert.True(Get<AudioSource>("Soundtracks").isPlaying);
        // High gives quality level 1 and Low gives 0.
        Click("Options/Back", "Entrance/Graphics", "Graphics/High");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Click("Graphics/Low", "Graphics/Back");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Contains("play.google.com", Output(() => Click("Entrance/Rate")));
        Click("Entrance/Exit");
        Assert.True(Active("ExitPrompt"));
        Click("ExitPrompt/No");
        Assert.False(Active("ExitPrompt"));
        // Escape opens the exit prompt and hides Entrance. No brings Entrance back, and on a
        // second Escape, Yes requests quit.
        Host.Execute("key Escape");
        Engine.Run(0.1f);
        Assert.True(Active("ExitPrompt"));
        Assert.False(Active("Entrance"));
        Click("ExitPrompt/No");
        Assert.True(Active("Entrance") && !Active("ExitPrompt"));
        Host.Execute("key Escape");
        Engine.Run(0.1f);
        Click("ExitPrompt/Yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void M2_WalletEarnBunchAndPurchaseRewards()
    {
        Coins(200);
        Assert.Equal("000200", Text("Coins"));
        // With purchases paid, the packs add 1500, 5000 and 10000: 200 → 1700 → 6700 → 16700. The
        // label shows the wallet padded to six digits.
        AppStore.Paid = true;
        Click("Entrance/Shop/Coins1500");
        Assert.Equal("001700", Text("Coins"));
        Click("Entrance/Shop/CashBundle");
        Assert.Equal(6700, Int("PlayerCoins"));
        Click("Entrance/Shop/CashPack");
        Assert.Equal("016700", Text("Coins"));
        Assert.Equal(16700, Int("PlayerCoins"));
    }

    [Fact]
    public void Wallet_UnpaidPurchasesGiveNothing()
    {
        Coins(200);
        // Without Paid set, none of the three packs change the wallet, either in memory or in the
        // saved key.
        Click("Entrance/Shop/Coins1500", "Entrance/Shop/CashBundle", "Entrance/Shop/CashPack");
        Assert.Equal(200, MenuHandlerMainMenu.Instance.playerCoins);
        Assert.Equal(200, Int("PlayerCoins"));
    }

    [Fact]
    public void Wallet_EarnedCoinsSurviveTheNextPurchase()
    {
        Coins(200);
        AppStore.Paid = true;
        // 200 + 1500 = 1700, and buying car 1 for 1000 leaves 700. The purchase takes from the
        // updated wallet rather than from the 200 read at start.
        Click("Entrance/Shop/Coins1500");
        Showroom("Endless");
        Click("SelectVehicle/Next", "SelectVehicle/Buy");
        Assert.Equal(700, Int("PlayerCoins"));
        Assert.Equal("000700", Text("Coins"));
    }

    [Fact]
    public void M3_CarShowroomBrowseBuySelect()
    {
        // With 500 coins against a price of 1000, Buy opens the reward screen and the car is not
        // owned yet.
        Coins(500);
        Showroom("Endless");
        Click("SelectVehicle/Next");
        Assert.Equal("DummyCar1(Clone)", GameObject.FindGameObjectWithTag("DummyCar").name);
        Assert.True(Active("SelectVehicle/Buy"));
        Assert.False(Active("SelectVehicle/Select"));
        Assert.Equal("Price: $1000", Text("SelectVehicle/Price"));
        Assert.Equal("Current cash earned: $500", Text("SelectVehicle/Info"));
        // Too few coins: the reward screen opens; a video pays the rest.
        Click("SelectVehicle/Buy");
        Assert.True(Active("Reward"));
        Assert.False(PlayerPrefs.HasKey(P("OwnedCarIndex1")));
        // The video button is only usable after about 5 s (M10). Watching pays 500, making 1000,
        // which the second Buy spends down to 0.
        Engine.Run(5f);
        Click("Reward/Watch", "RewardDone/Next", "SelectVehicle/Buy");
        Assert.Equal(1, Int("OwnedCarIndex1"));
        Assert.Equal(0, Int("PlayerCoins"));
        Assert.Equal("000000", Text("Coins"));
        Assert.True(Active("SelectVehicle/Select"));
        Click("SelectVehicle/Select");
        Assert.Equal(1, Int("CarIndex"));
        Assert.True(Active("LevelSelectionEndless"));
    }

    [Fact]
    public void Showroom_AllowanceGateOpensRewardScreen()
    {
        // Even with 5000 coins, buying the car reached with Prev (OwnedCarIndex2) opens the reward
        // screen and takes nothing.
        Coins(5000);
        Showroom("Endless");
        Click("SelectVehicle/Prev", "SelectVehicle/Buy");
        Assert.True(Active("Reward"));
        Assert.False(Active("SelectVehicle"));
        Assert.False(PlayerPrefs.HasKey(P("OwnedCarIndex2")));
        Assert.Equal(5000, Int("PlayerCoins"));
    }

    [Fact]
    public void Showroom_UnlockByLevelNeedsTheLevelAndTakesNoCoins()
    {
        PlayerPrefs.SetInt(P("unlockedLevelCount"), 2);
        ShowroomHandler handler = Get<ShowroomHandler>("SelectVehicle");
        // In level-unlock mode the prices become level numbers: car 1 needs level 2, which is
        // reached, so Buy owns it for no coins. Car 2 needs level 5 and is refused with a message.
        handler.unlockByCash = false;
        handler.unlockByLevel = true;
        handler.vehiclePrices = new[] { 0, 2, 5 };
        Showroom("Endless");
        Click("SelectVehicle/Next");
        Assert.Equal("Finish level 2 in Career mode to unlock this car.", Text("SelectVehicle/Price"));
        Assert.Equal("Current unlocked level: 3 / 3", Text("SelectVehicle/Info"));
        Click("SelectVehicle/Buy");
        Assert.Equal(1, Int("OwnedCarIndex1"));
        Assert.Equal(0, Int("PlayerCoins"));
        Click("SelectVehicle/Next", "SelectVehicle/Buy");
        Assert.Equal("Finish level 5 to unlock.", Text("SelectVehicle/NotEnoughCoins/Message"));
        Assert.False(PlayerPrefs.HasKey(P("OwnedCarIndex2")));
    }

    [Fact]
    public void Showroom_CashModeNeedsTheCoinsWhateverTheLevel()
    {
        // A huge unlocked level count does not help in cash mode: 500 coins still cannot buy a
        // 1000 car.
        PlayerPrefs.SetInt(P("unlockedLevelCount"), 5000);
        Coins(500);
        Showroom("Endless");
        Click("SelectVehicle/Next", "SelectVehicle/Buy");
        Assert.False(PlayerPrefs.HasKey(P("OwnedCarIndex1")));
        Assert.Equal(500, Int("PlayerCoins"));
        Assert.True(Active("Reward"));
    }

    [Fact]
    public void Showroom_BigLevelModeNeedsTheLevelWhateverTheCoins()
    {
        PlayerPrefs.SetInt(P("unlockedLevelCount"), 1);
        Coins(5000);
        BigShowroomHandler handler = Get<BigShowroomHandler>("BigSelect");
        // A big car that needs level 3 is refused at level 1, though 5000 coins would cover any
        // price.
        handler.unlockByCash = false;
        handler.unlockByLevel = true;
        handler.vehiclePrices = new[] { 0, 3 };
        Showroom("BigVehicle");
        Click("BigSelect/Next", "BigSelect/Buy");
        Assert.Equal("Finish level 3 to unlock.", Text("BigSelect/NotEnoughCoins/Message"));
        Assert.False(PlayerPrefs.HasKey(P("OwnedBigCarIndex1")));
        Assert.Equal(5000, Int("PlayerCoins"));
    }

    [Fact]
    public void Showroom_TankTimeModeNeedsTheTimeWhateverTheCoins()
    {
        Coins(5000);
        TankShowroomHandler handler = Get<TankShowroomHandler>("TankSelect");
        handler.unlockByCash = false;
        handler.unlockByTime = true;
        // In time mode the price is seconds of Time Trial: 90 is shown as 01:30.
        handler.vehiclePrices = new[] { 0, 90 };
        Showroom("Tank");
        Click("TankSelect/Next", "TankSelect/Buy");
        Assert.Equal("Reach 01:30 in Time Trial to unlock.", Text("TankSelect/NotEnoughCoins/Message"));
        Assert.False(PlayerPrefs.HasKey(P("OwnedTankIndex1")));
    }

    [Fact]
    public void M4_BigShowroomBuyAndSelect()
    {
        // Exactly the 1500 price, so the wallet ends at 0. Selecting saves CarBigIndex 1 and opens
        // endless level selection.
        Coins(1500);
        Showroom("BigVehicle");
        Assert.True(Active("BigSelect"));
        Click("BigSelect/Next");
        Assert.Equal("BigDummy1(Clone)", GameObject.FindGameObjectWithTag("DummyCar").name);
        Assert.Equal("Price: $1500", Text("BigSelect/Price"));
        Click("BigSelect/Buy", "BigSelect/Select");
        Assert.Equal(1, Int("OwnedBigCarIndex1"));
        Assert.Equal(0, Int("PlayerCoins"));
        Assert.Equal(1, Int("CarBigIndex"));
        Assert.True(Active("LevelSelectionEndless"));
    }

    [Fact]
    public void M5_TankShowroomBuyAndSelect()
    {
        // 3000 − 2500 = 500 left, so tank 1 costs 2500. Selecting a tank writes CarIndex and opens
        // hunt level selection.
        Coins(3000);
        Showroom("Tank");
        Assert.True(Active("TankSelect"));
        Click("TankSelect/Next");
        Assert.Equal("TankDummy1(Clone)", GameObject.FindGameObjectWithTag("DummyCar").name);
        Click("TankSelect/Buy", "TankSelect/Select");
        Assert.Equal(1, Int("OwnedTankIndex1"));
        Assert.Equal(500, Int("PlayerCoins"));
        Assert.Equal(1, Int("CarIndex"));
        Assert.True(Active("LevelSelectionHunt"));
    }

    [Fact]
    public void M6_CarUpgradesAreSavedForTheRound()
    {
        Coins(300);
        Showroom("Endless");
        // The speed upgrade costs $200: 300 → 100, and the slider moves to 130. Buy is then
        // inactive, and the round's car gets maxSpeedForward 130.
        Click("SelectVehicle/Upgrade");
        Assert.Equal("$200", Text("Upgrade/Speed/Price"));
        Click("Upgrade/Speed/Buy");
        Assert.Equal(100, Int("PlayerCoins"));
        Assert.Equal(130f, Get<Slider>("Upgrade/Speed/Level").value);
        Assert.EndsWith("is inactive", Host.Click(M + "Upgrade/Speed/Buy"));
        Click("Upgrade/Back", "SelectVehicle/Select", "LevelSelectionEndless/Level1", "LoadingArenaEndless/Start");
        Engine.Run(1f);
        Assert.Equal(130f, GameManager.I.playerObject.GetComponent<EVP.VehicleController>().maxSpeedForward);
    }

    [Fact]
    public void M7_BigUpgradesAreSavedForTheRound()
    {
        Coins(400);
        Showroom("BigVehicle");
        Click("BigSelect/Upgrade");
        Assert.Equal("$300", Text("BigUpgrade/Speed/Price"));
        // $300 takes 400 to 100 and saves BigSpeedIndex_0 as 1. The next round's big car has
        // maxSpeedForward 108.
        Click("BigUpgrade/Speed/Buy");
        Assert.Equal(100, Int("PlayerCoins"));
        Assert.Equal(1, Int("BigSpeedIndex_0"));
        Assert.EndsWith("is inactive", Host.Click(M + "BigUpgrade/Force/Buy"));
        Click("BigUpgrade/Back", "BigSelect/Buy", "BigSelect/Select", "LevelSelectionEndless/Level1", "LoadingArenaEndless/Start");
        Engine.Run(1f);
        Assert.Equal(108f, GameManager.I.playerObject.GetComponent<EVP.VehicleController>().maxSpeedForward);
    }

    [Fact]
    public void M8_TankUpgradesAreSavedForTheRound()
    {
        Coins(600);
        Showroom("Tank");
        Click("TankSelect/Upgrade");
        // The shell-force upgrade costs 350 (600 → 250) and saves ShootIndex_0 as 1. The round
        // tank's shellForce is then 2250.
        Click("TankUpgrade/ShootForce/Buy");
        Assert.Equal(250, Int("PlayerCoins"));
        Assert.Equal(1, Int("ShootIndex_0"));
        Assert.EndsWith("is inactive", Host.Click(M + "TankUpgrade/ShootForce/Buy"));
        Click("TankUpgrade/Back", "TankSelect/Select", "LevelSelectionHunt/Level1", "LoadingArenaHunt/Start");
        Engine.Run(1f);
        Assert.Equal(2250f, GameManager.I.playerObject.GetComponent<TankUpgrades>().tsf.shellForce);
    }

    [Fact]
    public void M9_TuningBuysAPartThatStaysOnTheCar()
    {
        PlayerPrefs.SetInt(P("OwnedCarIndex1"), 1);
        Coins(700);
        Showroom("Endless");
        // The part goes to the car shown (car 1), not to the one selected before (car 0).
        Click("SelectVehicle/Next", "SelectVehicle/Tuning", "Tuning/Controls/RearWing");
        Assert.False(Active("Tuning/Buy/BuyPart"));
        // Two Next clicks reach the $500 wing. Buying it takes 700 to 200 and saves the part under
        // car 1's key.
        Click("Tuning/Buy/Next", "Tuning/Buy/Next");
        Assert.Equal("$500", Text("Tuning/Buy/PricePanel/Frame/Price"));
        Click("Tuning/Buy/BuyPart");
        Assert.Equal(200, Int("PlayerCoins"));
        Assert.Equal(1, Int("_carIndex_1_part_RearWing"));
        // An unbought change is reverted on Back; too few coins leaves the buy button dead.
        Engine.Run(2f);
        Click("Tuning/Controls/RearWing", "Tuning/Buy/Prev");
        Assert.EndsWith("is inactive", Host.Click(M + "Tuning/Buy/BuyPart"));
        Click("Tuning/Buy/Back");
        // After Back, the wing bought earlier (index 1) is still fitted.
        Assert.Equal(1, GameObject.FindGameObjectWithTag("DummyCar").GetComponentInChildren<TuningPart>().activePartIndex);
        // After a restart, car 0 still has no race wing, while car 1 and the round's player car
        // do.
        Restart();
        Showroom("Endless");
        Assert.False(GameObject.FindGameObjectWithTag("DummyCar").transform.Find("RearWing/WingRace").gameObject.activeSelf);
        Click("SelectVehicle/Next");
        Assert.True(GameObject.FindGameObjectWithTag("DummyCar").transform.Find("RearWing/WingRace").gameObject.activeSelf);
        Click("SelectVehicle/Select", "LevelSelectionEndless/Level1", "LoadingArenaEndless/Start");
        Engine.Run(1f);
        Assert.True(GameManager.I.playerObject.transform.Find("RearWing/WingRace").gameObject.activeSelf);
    }

    [Fact]
    public void Paint_SavedTuningColoursReadTheSameUnderACommaDecimalCulture()
    {
        InCulture("de-DE", () =>
        {
            PlayerPrefs.SetString(P("current_color_carIndex_0"), "1,0.5,0");
            PlayerPrefs.SetString(P("_carIndex_0_current_color_RearWing"), "0.25,0.5,1");
            Showroom("Endless");
            GameObject car = GameObject.FindGameObjectWithTag("DummyCar");
            // A Chasis-tagged body and a wing renderer get the car-paint material, so both saved
            // colours are applied and parsed under de-DE.
            GameObject body = new GameObject("Body") { tag = "Chasis" };
            MeshRenderer bodyPaint = body.AddComponent<MeshRenderer>(), wingPaint = car.transform.Find("RearWing").gameObject.AddComponent<MeshRenderer>();
            bodyPaint.sharedMaterials = wingPaint.sharedMaterials = new[] { new Material(Shader.Find("3DAutosports/Car Paint")) };
            car.GetComponent<TuningController>().ApplyColorValues();
            car.GetComponentInChildren<TuningPart>().ApplyColorValues();
            Assert.Equal(new Color(1, 0.5f, 0), bodyPaint.materials[0].color);
            Assert.Equal(new Color(0.25f, 0.5f, 1), wingPaint.materials[0].color);
        });
    }

    [Fact]
    public void M10_RewardVideoPaysOnceThenTryLater()
    {
        Click("Entrance/GetCoins");
        // The video button is inactive as the screen opens and reads FREE after 5 s. One watch
        // pays 500.
        Assert.EndsWith("is inactive", Host.Click(M + "Reward/Watch"));
        Engine.Run(5f);
        Assert.Equal("FREE", Text("Reward/Watch/Label"));
        Click("Reward/Watch");
        Assert.Equal(500, Int("PlayerCoins"));
        Assert.Equal("500", Text("Coins"));
        Click("RewardDone/Next");
        Assert.True(Active("Entrance"));
        // After a restart the cooldown is still saved, so the label reads TRY LATER.
        Restart();
        Click("Entrance/GetCoins");
        Engine.Run(5f);
        Assert.Equal("TRY LATER", Text("Reward/Watch/Label"));
    }

    [Fact]
    public void Reward_AScreenOpenedLaterOffersNoSecondVideo()
    {
        Click("Entrance/GetCoins");
        Engine.Run(5f);
        Click("Reward/Watch", "RewardDone/Next");
        // A reward screen opened later from the showroom offers no second video, and its Back
        // returns to SelectVehicle.
        Showroom("Endless");
        Click("SelectVehicle/GetCoins");
        Engine.Run(5f);
        Assert.EndsWith("is inactive", Host.Click(M + "Reward/Watch"));
        Click("Reward/Back");
        Assert.True(Active("SelectVehicle"));
    }

    [Fact]
    public void Reward_CooldownGapAcrossAMonthsEnd()
    {
        RewardsHandler rewards = Get<RewardsHandler>("RewardsHandler");
        // Later time first. 22:30 on 31 March to 00:30 on 1 April is 2 h = 7200 s. 23:00 on 28
        // February 2021 to 01:00 on 1 March is also 7200 s, since 2021 has no 29 February.
        Assert.Equal(7200, rewards.CalcTimeDiff(new DateTime(2021, 4, 1, 0, 30, 0), new DateTime(2021, 3, 31, 22, 30, 0)));
        Assert.Equal(7200, rewards.CalcTimeDiff(new DateTime(2021, 3, 1, 1, 0, 0), new DateTime(2021, 2, 28, 23, 0, 0)));
    }

    [Fact]
    public void Reward_FreeAgainAfterThreeHours()
    {
        // The handler's own format stores a time 3.1 h ago, so after a restart the video is FREE
        // again.
        PlayerPrefs.SetString(P("RewardVideoTime"), Get<RewardsHandler>("RewardsHandler").SetPrefString(DateTime.Now.AddHours(-3.1)));
        Restart();
        Click("Entrance/GetCoins");
        Engine.Run(5f);
        Assert.Equal("FREE", Text("Reward/Watch/Label"));
    }

    [Theory]
    [InlineData(false, ShowResult.Skipped, 0)]
    [InlineData(true, ShowResult.Skipped, 0)]
    [InlineData(true, ShowResult.Finished, 500)]
    public void Reward_EachAdPathPaysOnlyAFinishedVideoOnce(bool useUnity, ShowResult result, int paid)
    {
        // A skipped ad pays nothing on either path. Only a finished one pays 500, saves
        // RewardVideoTime and shows RewardDone.
        RewardsHandler.Instance.useUnity = useUnity;
        Advertisement.NextResult = result;
        Click("Entrance/GetCoins");
        Engine.Run(5f);
        Click("Reward/Watch");
        Assert.Equal(paid, Int("PlayerCoins"));
        Assert.Equal(paid > 0, PlayerPrefs.HasKey(P("RewardVideoTime")));
        Assert.Equal(paid > 0, Active("RewardDone"));
    }

    [Theory]
    [InlineData("Endless", "SelectVehicle", "LevelSelectionEndless", "LoadingArenaEndless", "OwnedCarIndex1")]
    [InlineData("Tank", "TankSelect", "LevelSelectionHunt", "LoadingArenaHunt", "OwnedTankIndex1")]
    public void M11_TestDriveOpensLevelsWithoutOwning(string mode, string showroom, string levels, string loading, string owned)
    {
        Showroom(mode);
        // Test drive saves testDrive 1 and CarIndex 1 without owning the car. The arena shows TEST
        // DRIVE, and loading MainMenu clears the key.
        Click(showroom + "/Next", showroom + "/TestDrive");
        Assert.True(Active(levels));
        Assert.Equal(1, Int("testDrive"));
        Assert.Equal(1, Int("CarIndex"));
        Assert.False(PlayerPrefs.HasKey(P(owned)));
        Click(levels + "/Level1", loading + "/Start");
        Engine.Run(1f);
        Assert.Equal(GameScenes.ArenaScenes[0], Application.loadedLevelName);
        Assert.Equal("TEST DRIVE", TextAt(GameScenes.ArenaScenes[0] + "/HUD/CashLabel"));
        Engine.LoadScene("MainMenu");
        Engine.Run(0.1f);
        Assert.False(PlayerPrefs.HasKey(P("testDrive")));
    }

    // One row per launch path: MenuNextLevel, LoadFreeDrive, SelectScene + StartScene, an
    // MPLevelManager start, QuickSceneMatchSingle, an arena start; the round reads the saved mode.
    [Theory]
    [InlineData("GameType/Career", "GameScene", "Level 1", ModeManager.ModeType.ArenaEndless)]
    [InlineData("GameType/FreeRide FreeRide/FreeDrive", "FreeDrive", "FreeDrive", ModeManager.ModeType.ArenaEndless)]
    [InlineData("GameType/Parking Parking/Level2", "GameSceneSP_Speed", "Level 2", ModeManager.ModeType.ArenaEndless)]
    [InlineData("GameType/Race", "GameSceneSP_Race", "Level 1", ModeManager.ModeType.ArenaEndless)]
    [InlineData("GameType/QuickMatch", "GameSceneSP", "Level 1", ModeManager.ModeType.ArenaEndless)]
    [InlineData("GameType/Survival SelectVehicle/Select LevelSelectionSurvival/Level1 LoadingArenaSurvival/Start", "Arena2", "Level 1", ModeManager.ModeType.ArenaSurvival)]
    public void M12_LaunchButtonsShowAnAdAndLoadTheirScene(string buttons, string scene, string level, ModeManager.ModeType mode)
    {
        // The mode starts at TankMode, so each row shows that its launch path saves its own mode.
        // All clicks but the last run as usual. The last click and 1.5 s are captured to find the
        // "[Ads]" log, e.g. FreeRide is clicked, then FreeDrive is captured.
        ModeManager.Instance.SetActiveModeByIndex((int)ModeManager.ModeType.TankMode);
        string[] clicks = ("Entrance/Play " + buttons).Split(' ');
        Click(clicks[..^1]);
        string output = Output(() => { Host.Click(M + clicks[^1]); Engine.Run(1.5f); });
        Assert.Contains("[Ads]", output);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(level, Str("SceneIndex"));
        Assert.Equal(level, Str("SelectedLevelGameObjectName"));
        Assert.Equal(mode, ModeManager.Instance.activeGameMode);
    }

    [Fact]
    public void M13_CrashSettingsStepClampAndSave()
    {
        Showroom("Endless");
        Click("SelectVehicle/Select", "LevelSelectionEndless/Level1");
        // The defaults are 3 opponents and a spawn delay of 7. Plus saves 4 and Minus saves 6.
        Assert.Equal("3", Text("LoadingArenaEndless/Opponents/Value"));
        Click("LoadingArenaEndless/Opponents/Plus");
        Assert.Equal("4", Text("LoadingArenaEndless/Opponents/Value"));
        Assert.Equal(4, Int("_maxOpponentsCar"));
        Click("LoadingArenaEndless/SpawnDelay/Minus");
        Assert.Equal(6, Int("_spawnDelayCar"));
        Restart();
        // The hunt settings are separate: 4 becomes 5 tank opponents and the delay becomes 8.
        // After the restart, the endless value still reads 4.
        Click("Entrance/Play", "GameType/Mech", "LevelSelectionHunt/Level1");
        Click("LoadingArenaHunt/Opponents/Plus", "LoadingArenaHunt/SpawnDelay/Plus");
        Assert.Equal(5, Int("_maxOpponentsTank"));
        Assert.Equal("8", Text("LoadingArenaHunt/SpawnDelay/Value"));
        Assert.Equal("4", Text("LoadingArenaEndless/Opponents/Value"));
    }

    [Fact]
    public void CrashSettings_ClampToMinAndMax()
    {
        Showroom("Survival");
        Click("SelectVehicle/Select", "LevelSelectionSurvival/Level1");
        // Eight Plus clicks stop at 9 opponents and a delay of 10. Ten Minus clicks stop at 2 and
        // 5.
        for (int i = 0; i < 8; i++)
            Click("LoadingArenaSurvival/Opponents/Plus", "LoadingArenaSurvival/SpawnDelay/Plus");
        Assert.Equal("9", Text("LoadingArenaSurvival/Opponents/Value"));
        Assert.Equal("10", Text("LoadingArenaSurvival/SpawnDelay/Value"));
        for (int i = 0; i < 10; i++)
            Click("LoadingArenaSurvival/Opponents/Minus", "LoadingArenaSurvival/SpawnDelay/Minus");
        Assert.Equal(2, Int("_maxOpponentsSurvival"));
        Assert.Equal(5, Int("_spawnDelaySurvival"));
    }

    [Fact]
    public void M14_LevelStatsShowTheSelectedLevel()
    {
        PlayerPrefs.SetInt(P("_level_2_timesPlayed"), 4);
        PlayerPrefs.SetInt(P("_level_2_timesWon"), 3);
        PlayerPrefs.SetInt(P("_level_2_timesLost"), 1);
        PlayerPrefs.SetFloat(P("_level_2_bestTime"), 61.5f);
        // Level 2's saved stats fill the loading screen. Going back and choosing level 1 shows 0
        // plays.
        Showroom("Endless");
        Click("SelectVehicle/Select", "LevelSelectionEndless/Level2");
        Assert.Equal("LEVEL: Level 2", Text("LoadingArenaEndless/Title"));
        Assert.Equal("PLAYER STATS: Level 2", Text("LoadingArenaEndless/StatsHeader"));
        Assert.Equal(new[] { "4", "3", "1", "61.5" }, new[] { Text("LoadingArenaEndless/Played"), Text("LoadingArenaEndless/Won"), Text("LoadingArenaEndless/Lost"), Text("LoadingArenaEndless/BestTime") });
        Click("LoadingArenaEndless/Back", "LevelSelectionEndless/Level1");
        Assert.Equal("0", Text("LoadingArenaEndless/Played"));
    }

    [Fact]
    public void M15_MissionCountsKillsAndCompletes()
    {
        GameMission mission = Assert.Single(MissionManager.Instance.activeMissions);
        string id = mission.missionId, count = "currentOpponentNumInMission_" + id;
        // The kill count is one short of the goal, so one crushed opponent completes the mission.
        // After a restart there is again exactly one active mission.
        PlayerPrefs.SetInt(P(count), mission.opponentNum - 1);
        Showroom("Endless");
        Click("SelectVehicle/Select", "LevelSelectionEndless/Level1", "LoadingArenaEndless/Start");
        Run("click Arena1/Loading/Play", "wait 12");
        Crush(GameObject.FindGameObjectWithTag("OtherPlayerCar"));
        Engine.Run(1f);
        Assert.Equal(mission.opponentNum, Int(count));
        Assert.True(PlayerPrefs.HasKey(P("isCompletedMission_" + id)));
        Assert.False(PlayerPrefs.HasKey(P("isActiveMission_" + id)));
        Restart();
        Assert.Single(MissionManager.Instance.activeMissions);
    }

    [Fact]
    public void Missions_SavedMissionIsRestoredWithItsCount()
    {
        // Only m1 is left active with a count of 4, and the menu restores it with that count.
        PlayerPrefs.DeleteKey(P("isActiveMission_m0"));
        PlayerPrefs.SetInt(P("isActiveMission_m1"), 1);
        PlayerPrefs.SetInt(P("currentOpponentNumInMission_m1"), 4);
        Restart();
        GameMission mission = Assert.Single(MissionManager.Instance.activeMissions);
        Assert.Equal("m1", mission.missionId);
        Assert.Equal(4, mission.currentOpponentNum);
    }
}
