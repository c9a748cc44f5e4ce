/*
 * Builds the MainMenu scene in code through B and fills the fields that the menu, showroom, shop
 * and reward components read. Build works top-down: it creates the managers, upgrade handlers,
 * showroom and tuning rig first, then one panel after another, and attaches button listeners that
 * call into those objects. Lambdas read fields such as menu.gameTypeMenu only when clicked, so
 * they may name panels assigned further down. Method groups and helpers such as CarMode read their
 * targets at once, so they must come after those targets exist. The helpers at the bottom build
 * the repeated rows and hand their widgets back for the caller to store.
 */
using System.Collections.Generic;
using Lean.Localization;
using Store;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

// The MainMenu scene as the Inspector sets it up: managers, menus, showrooms, shops, rewards.
public static class MainMenuScene
{
    public const string Prefix = "CC_";
    // Tuning slots of the showroom dummies; the round's player cars carry the same slot (GameScenes).
    public static readonly string[] Slots = { "RearWing" };
    /// <summary>
    /// SlotParts[s] lists the child names under the slot Slots[s], so it needs at least as many
    /// entries as Slots.
    /// </summary>
    static readonly string[][] SlotParts = { new[] { "WingSport", "WingRace" } };

    /// <summary>
    /// Every dummy is tagged DummyCar. A tunable dummy also gets a TuningController with an empty
    /// list, plus one child per slot that carries a TuningPart marked isShowroomDummy with
    /// partChangePrice 500. Each slot child holds one child per part name; for example DummyCar0
    /// gets RearWing, which holds WingSport and WingRace.
    /// </summary>
    static GameObject Dummy(string name, bool tunable)
    {
        GameObject car = B.Prefab(name);
        car.tag = "DummyCar";
        if (tunable)
        {
            B.Add<TuningController>(car, c => c.tp = new List<TuningPart>());
            for (int s = 0; s < Slots.Length; s++)
            {
                GameObject part = B.Go(Slots[s], car);
                B.Add<TuningPart>(part, p => { p.isShowroomDummy = true; p.partChangePrice = 500; });
                foreach (string child in SlotParts[s])
                    B.Go(child, part);
            }
        }
        return car;
    }

    /// <summary>
    /// Passes false as the active argument unless the caller asks otherwise; only Entrance passes
    /// true.
    /// </summary>
    static GameObject Panel(string name, GameObject parent, bool active = false) { return B.Go(name, parent, active); }

    public static void Build()
    {
        GameObject root = B.Go("MainMenu");
        MenuHandlerMainMenu menu = B.Add<MenuHandlerMainMenu>(root);

        // ---- managers
        B.Add<VehicleList>("VehicleList", root, v =>
        {
            v.prefsPrefix = Prefix;
            // Three tunable car dummies, two big and two tank dummies. The showroom and upgrade
            // arrays further down hold the same counts, one entry per vehicle.
            v.dummyCars = new[] { Dummy("DummyCar0", true), Dummy("DummyCar1", true), Dummy("DummyCar2", true) };
            v.bigDummyCars = new[] { Dummy("BigDummy0", false), Dummy("BigDummy1", false) };
            v.tankDummies = new[] { Dummy("TankDummy0", false), Dummy("TankDummy1", false) };
            v.dummySpecial = Dummy("MechDummy", false);
        });
        ModeManager mode = B.Add<ModeManager>("ModeManager", root);
        GameObject levels = B.Go("Levels", root, false);
        // The same array goes to both level managers. leaderboardIds holds one id per level, in
        // the same order as the levels.
        GameObject[] levelObjects = { B.Go("Level 1", levels), B.Go("Level 2", levels), B.Go("Level 3", levels) };
        B.Add<MenuLevelManager>("MenuLevelManager", root, m => m.menuLevels = levelObjects);
        MPLevelManager mp = B.Add<MPLevelManager>("MPLevelManager", root, m => { m.mpLevels = levelObjects; m.leaderboardIds = new[] { "lb_GameSceneMP_level_1", "lb_GameSceneMP_level_2", "lb_GameSceneMP_level_3" }; });
        GPGSActions gpgs = B.Add<GPGSActions>("GPGSActions", root, g => g.lead_ID = "lb_endless");
        AdManager ads = B.Add<AdManager>("AdManager", root);
        B.Add<SubscriptionManager>("SubscriptionManager", root, s => { s.unlockedCars = 2; s.unlockedTanks = 2; });
        B.Add<AnalyticsManager>("AnalyticsManager", root);
        MissionManager missions = B.Add<MissionManager>("MissionManager", root);
        // The same list (ids and order) as the rounds' MissionManager, which restores missions by index.
        missions.allMissions.Add(new GameMission { missionId = "m0", name = "Crusher", desc = "Destroy 3 opponents", missionType = GameMission.Type.DestroyOpponents, opponentNum = 3 });
        missions.allMissions.Add(new GameMission { missionId = "m1", name = "Wrecker", desc = "Destroy 10 opponents", missionType = GameMission.Type.DestroyOpponents, opponentNum = 10 });
        CrashSettingsManager crash = B.Add<CrashSettingsManager>("CrashSettingsManager", root);
        TankRunManager tankRun = B.Add<TankRunManager>("TankRunManager", root);
        GameObject music = B.Go("Soundtracks", root);
        AudioSource musicSource = B.Add<AudioSource>(music);
        B.Add<Soundtracks>(music, s => s.clips = new[] { new AudioClip("MenuTheme", 120f), new AudioClip("GarageTheme", 90f) });
        B.Add<SFXAmbient>("SFXAmbient", root, s =>
        {
            s.wolf = B.Add<AudioSource>("Wolf", s.gameObject, a => a.clip = new AudioClip("Wolf", 3f));
            s.owl = B.Add<AudioSource>("Owl", s.gameObject, a => a.clip = new AudioClip("Owl", 2f));
        });

        // ---- upgrade shops (always present: the showrooms look them up)
        UpgradeHandler upg = B.Add<UpgradeHandler>("UpgradeHandler", root);
        BigUpgradeHandler bupg = B.Add<BigUpgradeHandler>("BigUpgradeHandler", root);
        TankUpgradeHandler tupg = B.Add<TankUpgradeHandler>("TankUpgradeHandler", root);

        // ---- showroom: the preview spot and the rooms the menu toggles
        Showroom showroom = B.Add<Showroom>("Showroom", root, s => { s.arenaMode = true; s.upg = upg; s.bupg = bupg; });
        showroom.spawnTransform = B.Go("SpawnPoint", showroom.gameObject).transform;
        GameObject rooms = B.Go("Rooms", root);
        menu.showroom = Panel("CarRoom", rooms);
        menu.bigShowroom = Panel("BigCarRoom", rooms);
        menu.tankShowroom = Panel("TankRoom", rooms);
        menu.upgraderoom = Panel("UpgradeRoom", rooms);
        menu.tankRoom = Panel("TankUpgradeRoom", rooms);
        menu.tuningRoom = Panel("TuningRoom", rooms);

        // ---- tuning handler with its cameras
        GameObject tuningRig = B.Go("TuningHandler", root);
        GameObject targets = B.Go("CameraTargets", tuningRig);
        foreach (string slot in Slots)
            B.Add<CamHelper>(slot, targets, c => { c.distance = 3f; c.maxDriftRange = 1f; c.angleX = 10f; c.angleY = 20f; });
        TuningHandler tuning = B.Add<TuningHandler>(tuningRig, t =>
        {
            t.cameraTargets = targets.transform;
            t.startingTarget = B.Go("StartingTarget", tuningRig).transform;
            t.flyingTarget = B.Go("FlyingTarget", tuningRig).transform;
            t.sf = B.Add<SmootherFollow>("FollowCamera", tuningRig);
            t.oc = B.Add<OrbitCamera>("OrbitCamera", tuningRig);
            t.buyOn = new Sprite();
            t.buyOff = new Sprite();
        });

        // ---- the menu handler's own references
        menu.coinsLabel = B.Label("Coins", root);
        menu.logoTitle = B.Go("Logo", root);
        menu.backgroundMenu = B.Go("Background", root);
        menu.restoreButton = B.Button("Restore", root).gameObject;
        menu.musicSource = musicSource;
        menu.soundsONSprite = new Sprite();
        menu.soundsOFFSprite = new Sprite();
        menu.musicONSprite = new Sprite();
        menu.musicOFFSprite = new Sprite();
        menu.androidMoreGames = "https://play.google.com/store/apps/developer?id=CrashCars";
        menu.androidRateUrl = "https://play.google.com/store/apps/details?id=com.crashcars";
        menu.androidCampaign = "https://play.google.com/store/apps/details?id=com.crashcars.campaign";
        menu.iosMoreGames = menu.iosRateUrl = menu.iosCampaign = "https://apps.apple.com/app/crashcars";

        // Rewards: the start screen with the watch button, the done screen
        GameObject reward = Panel("Reward", root);
        B.Add<CashStartScreen>(reward);
        B.Label("Title", reward).text = "Watch a video for free coins";
        Button watch = B.Button("Watch", reward);
        Text watchLabel = B.Label("Label", watch.gameObject);
        B.Add<CashWatchButton>(watch.gameObject, w => w.timerLabel = watchLabel);
        B.Add<CashBackButton>(B.Button("Back", reward).gameObject);
        GameObject rewardDone = Panel("RewardDone", root);
        B.Add<CashScreen>(rewardDone);
        B.Label("Title", rewardDone).text = "Coins added!";
        B.Add<CashNextButton>(B.Button("Next", rewardDone).gameObject);
        RewardsHandler rewards = B.Add<RewardsHandler>("RewardsHandler", root, r =>
        {
            r.rewardAmount = 500;
            r.rewardClip = new AudioClip("RewardChime", 1f);
            r.rewardStartScreen = reward;
            r.rewardOKView = rewardDone;
        });

        // Entrance
        GameObject entrance = menu.entranceMenu = Panel("Entrance", root, true);
        B.Button("Play", entrance, () => menu.EnableMenu(menu.gameTypeMenu));
        B.Button("Options", entrance, menu.OptionsMenu);
        B.Button("Graphics", entrance, menu.GraphicsMenu);
        B.Button("Exit", entrance, menu.ExitMenu);
        B.Button("Credits", entrance, () => menu.EnableMenu(menu.creditsMenu));
        B.Button("Achievements", entrance, () => menu.EnableMenu(menu.achievementsMenu));
        B.Button("MoreGames", entrance, menu.OpenMoreGames);
        B.Button("Rate", entrance, menu.OpenRateGame);
        B.Button("Campaign", entrance, menu.OpenCampaignGame);
        B.Button("HideBackground", entrance, menu.DisableBackground);
        B.Button("ShowBackground", entrance, menu.EnableBackground);
        B.Add<CashStartButton>(B.Button("GetCoins", entrance).gameObject);
        GameObject shop = B.Go("Shop", entrance);
        // Only Coins1500 passes a failure callback, reporting false to EarnVirtualItem; the other
        // two pass null. CashPack routes its reward through the RewardsHandler built above.
        B.Button("Coins1500", shop, () => AppStore.Buy("coins1500", () => menu.EarnVirtualItem(true), () => menu.EarnVirtualItem(false)));
        B.Button("CashBundle", shop, () => AppStore.Buy("cashbundle", () => menu.AddBunchOfCash(5000), null));
        B.Button("CashPack", shop, () => AppStore.Buy("cashpack", () => rewards.TriggerRewardAfterPurchase(10000), null));

        // Options, graphics, exit prompt
        GameObject options = menu.optionsMenu = Panel("Options", root);
        menu.soundSprite = B.Button("Sound", options, menu.EnableSound).GetComponent<Image>();
        menu.musicSprite = B.Button("Music", options, menu.EnableMusic).GetComponent<Image>();
        // Back calls the same OptionsMenu as the entrance's Options button; the graphics Back does
        // the same with GraphicsMenu.
        B.Button("Back", options, menu.OptionsMenu);
        GameObject graphics = menu.graphicsMenu = Panel("Graphics", root);
        B.Button("Low", graphics, menu.LowGraphics);
        B.Button("Medium", graphics, menu.MedGraphics);
        B.Button("High", graphics, menu.HighGraphics);
        B.Button("Back", graphics, menu.GraphicsMenu);
        GameObject exit = menu.exitMenu = Panel("ExitPrompt", root);
        B.Label("Question", exit).text = "Leave the game?";
        B.Button("Yes", exit, menu.Exit);
        // No runs ExitMenu first and then shows the entrance, in the order the listeners were
        // added.
        B.Button("No", exit, menu.ExitMenu).onClick.AddListener(() => menu.EnableMenu(menu.entranceMenu));
        menu.creditsMenu = Panel("Credits", root);
        B.Button("Back", menu.creditsMenu, () => menu.EnableMenu(menu.entranceMenu));
        menu.achievementsMenu = Panel("Achievements", root);
        B.Button("Back", menu.achievementsMenu, () => menu.EnableMenu(menu.entranceMenu));
        menu.getCoinsMenu = Panel("GetCoinsMenu", root);
        menu.getCoinsMenuDone = Panel("GetCoinsDone", root);
        menu.getCoinsMenuError = Panel("GetCoinsError", root);
        menu.loadingMenu = Panel("Loading", root);
        menu.customizeMenu = Panel("Customize", root);
        menu.bigCustomizeMenu = Panel("BigCustomize", root);
        menu.bigMenu = Panel("BigMenu", root);

        // Mode selection
        GameObject types = menu.gameTypeMenu = Panel("GameType", root);
        GameObject carSelect = menu.selectVehicleMenu = Panel("SelectVehicle", root);
        GameObject bigSelect = menu.bigSelectMenu = Panel("BigSelect", root);
        GameObject tankSelect = menu.tankSelectMenu = Panel("TankSelect", root);
        GameObject notLogged = Panel("NotLoggedIn", root);
        B.Label("Message", notLogged).text = "Sign in to continue";
        B.Add<NotLoggedInUI>(notLogged, n => n.lastMenu = types);
        GameObject selEndless = menu.levelSelectionEndless = Panel("LevelSelectionEndless", root);
        GameObject selSurvival = menu.levelSelectionSurvival = Panel("LevelSelectionSurvival", root);
        GameObject selHunt = menu.levelSelectionHunt = Panel("LevelSelectionHunt", root);
        // CarMode reads menu.gameTypeMenu immediately, so these calls must follow its assignment
        // just above.
        CarMode(menu, mode, tankRun, "Endless", ModeManager.ModeType.ArenaEndless, selEndless, carSelect, false, notLogged);
        CarMode(menu, mode, tankRun, "Survival", ModeManager.ModeType.ArenaSurvival, selSurvival, carSelect, false, notLogged);
        CarMode(menu, mode, tankRun, "BigVsSmall", ModeManager.ModeType.BigVsSmallMode, selEndless, bigSelect, true, notLogged);
        CarMode(menu, mode, tankRun, "BigVehicle", ModeManager.ModeType.BigVehicleMode, selEndless, bigSelect, true, notLogged);
        // Tank skips CheckLoggedUI and opens the tank showroom directly.
        B.Button("Tank", types, () => { mode.SetActiveModeByIndex((int)ModeManager.ModeType.TankMode); tankRun.SetTankRunMode(false); menu.SetSelectedLevelType(selHunt); menu.EnableMenu(tankSelect); menu.TankSelectMenu(); });
        // Tank run is driven in a car, away from the AI tank.
        // Tank run is a survival round (ArenaEndlessManager): its panel edits the survival settings.
        CarMode(menu, mode, tankRun, "TankRun", ModeManager.ModeType.TankRunMode, selSurvival, carSelect, false, notLogged).onClick.AddListener(() => tankRun.SetTankRunMode(true));
        // Mech goes straight to level selection and spawns the tank without passing through a
        // showroom panel.
        B.Button("Mech", types, () => { mode.SetActiveModeByIndex((int)ModeManager.ModeType.MechMode); tankRun.SetTankRunMode(false); menu.SetSelectedLevelType(selHunt); menu.LoadSelectedLevelType(); showroom.SpawnTank(); });
        B.Button("Multiplayer", types, () => { mode.SetActiveModeByIndex((int)ModeManager.ModeType.MultiplayerMode); gpgs.QuickSceneMatch("1"); }).onClick.AddListener(gpgs.StartQuickMatch);
        // The races are driven in a car: each launch sets the car mode as the arena buttons do.
        UnityEngine.Events.UnityAction carMode = () => { mode.SetActiveModeByIndex((int)ModeManager.ModeType.ArenaEndless); tankRun.SetTankRunMode(false); };
        // On click, the shared carMode delegate runs first, then the interstitial, then the single
        // quick match.
        Button quick = B.Button("QuickMatch", types, carMode);
        quick.onClick.AddListener(ads.DisplayInterstitial);
        quick.onClick.AddListener(() => gpgs.QuickSceneMatchSingle("1"));
        B.Button("Career", types, carMode).onClick.AddListener(menu.MenuNextLevel);
        B.Button("FreeRide", types, carMode).onClick.AddListener(() => menu.EnableMenu(menu.freeRideStagesMenu));
        B.Button("Parking", types, carMode).onClick.AddListener(() => menu.EnableMenu(menu.parkingStagesMenu));
        B.Button("TimeTrial", types, carMode).onClick.AddListener(mp.StartTimeTrialForSelectedLevelIndex);
        B.Button("TimeTrialEndless", types, carMode).onClick.AddListener(mp.StartTimeTrialEndlessForSelectedLevelIndex);
        B.Button("Free", types, carMode).onClick.AddListener(mp.StartFreeForSelectedLevelIndex);
        B.Button("Race", types, carMode).onClick.AddListener(mp.StartRaceForSelectedLevelIndex);
        B.Button("Speed", types, carMode).onClick.AddListener(mp.StartSpeedForSelectedLevelIndex);
        B.Button("Crash", types, carMode).onClick.AddListener(mp.StartCrashForSelectedLevelIndex);
        B.Button("Arena", types, carMode).onClick.AddListener(mp.StartArenaForSelectedLevelIndex);
        // MultiplayerLevel sets the multiplayer mode instead of carMode.
        B.Button("MultiplayerLevel", types, () => mode.SetActiveModeByIndex((int)ModeManager.ModeType.MultiplayerMode)).onClick.AddListener(mp.StartMuliplayerForSelectedLevelIndex);
        B.Button("Back", types, () => menu.EnableMenu(menu.entranceMenu));
        GameObject boards = B.Go("Leaderboards", root);
        B.Button("Level", boards, mp.ShowLeaderboardForSelectedLevelIndex);
        B.Button("Arena", boards, () => mp.ShowLeaderboardForEndless("lb_arena"));
        B.Button("All", boards, gpgs.ShowLeaderboards);

        GameObject free = menu.freeRideStagesMenu = Panel("FreeRide", root);
        B.Button("FreeDrive", free, menu.LoadFreeDrive);
        B.Button("Back", free, () => menu.EnableMenu(types));
        GameObject parking = menu.parkingStagesMenu = Panel("Parking", root);
        // sceneName and level are declared inside the loop body, so each button's lambda keeps its
        // own "Level 1" or "Level 2" instead of sharing the loop variable.
        for (int i = 1; i <= 2; i++)
        {
            Button level = B.Button("Level" + i, parking);
            string sceneName = "Level " + i;
            B.Add<SelectScene>(level.gameObject, s => s.sceneName = sceneName);
            // SendMessage calls OnClick on the components of this button's object; StartScene runs
            // after it.
            level.onClick.AddListener(() => { level.gameObject.SendMessage("OnClick"); menu.StartScene(); });
        }
        B.Button("Back", parking, () => menu.EnableMenu(types));

        // Level selection and the loading panels with their crash settings
        GameObject loadEndless = menu.loadingArenaEndless = Panel("LoadingArenaEndless", root);
        GameObject loadSurvival = menu.loadingArenaSurvival = Panel("LoadingArenaSurvival", root);
        GameObject loadHunt = menu.loadingArenaHunt = Panel("LoadingArenaHunt", root);
        menu.selectedLevelTitle = B.Label("Title", loadEndless);
        menu.playerStatsHeader = B.Label("StatsHeader", loadEndless);
        PlayerStats stats = B.Add<PlayerStats>(loadEndless, s =>
        {
            s.statsLabel = B.Label("Stats", loadEndless);
            s.labelPlayed = B.Label("Played", loadEndless);
            s.labelWon = B.Label("Won", loadEndless);
            s.labelLost = B.Label("Lost", loadEndless);
            s.labelTime = B.Label("BestTime", loadEndless);
        });
        LevelButtons(menu, selEndless, loadEndless, stats, types);
        LevelButtons(menu, selSurvival, loadSurvival, stats, types);
        LevelButtons(menu, selHunt, loadHunt, stats, types);
        // Endless and hunt start with ArenaScenes[0] and survival with ArenaScenes[1], so
        // GameScenes.ArenaScenes needs at least two entries.
        B.Button("Start", loadEndless, () => mp.StartArenaEndlessForSelectedLevelIndex(GameScenes.ArenaScenes[0]));
        B.Button("Start", loadSurvival, () => mp.StartArenaSurvival(GameScenes.ArenaScenes[1]));
        B.Button("Start", loadHunt, () => mp.StartArenaSpecial(GameScenes.ArenaScenes[0]));
        // Each Setting row returns its value label. Minus passes false and Plus passes true to the
        // crash-setting method.
        crash.oppCountLabelCar = Setting(loadEndless, "Opponents", crash.SetOpponentCountCar);
        crash.spawnDelayLabelCar = Setting(loadEndless, "SpawnDelay", crash.SetDelayValueCar);
        crash.oppCountLabelSurvival = Setting(loadSurvival, "Opponents", crash.SetOpponentCountSurvival);
        crash.spawnDelayLabelSurvival = Setting(loadSurvival, "SpawnDelay", crash.SetDelayValueSurvival);
        crash.oppCountLabel = Setting(loadHunt, "Opponents", crash.SetOpponentCount);
        crash.spawnDelayLabel = Setting(loadHunt, "SpawnDelay", crash.SetDelayValue);
        foreach (GameObject load in new[] { loadEndless, loadSurvival, loadHunt })
            B.Button("Back", load, () => menu.LoadSelectedLevelType());

        // Car showroom
        ShowroomHandler cars = B.Add<ShowroomHandler>(carSelect, h =>
        {
            h.unlockByCash = true;
            h.vehiclePrices = new[] { 0, 1000, 2000 };
            h.isUnlocked = new bool[3];
            h.speeds = new[] { 120f, 140f, 170f };
            h.accels = new[] { 5f, 6f, 8f };
            h.menuView = carSelect;
        });
        SelectCar selectCar = B.Add<SelectCar>(carSelect);
        // Next and Prev step through the showroom's car index. Select records the car and then
        // opens the selected level type. The wire lambda copies the built widgets onto the
        // handler's fields, since ShowroomPanel returns nothing.
        ShowroomPanel(carSelect, cars, showroom.positiveCarIndex, showroom.negativeCarIndex, cars.BuyVehicle,
            () => { selectCar.SelectedCar(); menu.LoadSelectedLevelType(); }, () => rewards.TestDriveVideo(false),
            b => { cars.selectButton = b.select; cars.cantSelectThisVehicle = b.cantSelect; cars.buyThisVehicle = b.buy; cars.notEnoughCoins = b.notEnough; cars.priceLabel = b.price; cars.infoLabel = b.info; cars.infoLabelBg = b.infoBg; cars.vehicleStats = b.stats; cars.topSpeed = b.topSpeed; cars.accel = b.accel; cars.testDriveButton = b.testDrive; cars.buyOn = b.on; cars.buyOff = b.off; cars.LocalizedTextArgs = b.args; });
        cars.writeButton = B.Button("Write", carSelect, () => menu.OpenURL("mailto:cars@crashcars.example")).gameObject;
        // upgradeMenu is assigned further down but read only at click time. PullData runs before
        // the panel is shown.
        B.Button("Upgrade", carSelect, () => { menu.UpgradeMenu(); upg.PullData(); menu.EnableMenu(menu.upgradeMenu); });
        B.Button("Tuning", carSelect, () => { menu.TuningMenu(); menu.EnableMenu(menu.tuningMenu); });
        // The showroom car is destroyed before the menu returns to the mode list.
        B.Button("Back", carSelect, () => { showroom.DestroyShowroomCar(); menu.ShowroomMenu(); menu.EnableMenu(types); });

        // Big-car showroom
        BigShowroomHandler bigs = B.Add<BigShowroomHandler>(bigSelect, h =>
        {
            h.unlockByCash = true;
            h.vehiclePrices = new[] { 0, 1500 };
            h.isUnlocked = new bool[2];
            h.speeds = new[] { 100f, 120f };
            h.accels = new[] { 4f, 5f };
            h.menuView = bigSelect;
        });
        SelectCar selectBig = B.Add<SelectCar>(bigSelect, s => s.isBig = true);
        // The big showroom passes true to TestDriveVideo; the car and tank showrooms pass false.
        ShowroomPanel(bigSelect, bigs, showroom.positiveBigIndex, showroom.negativeBigIndex, bigs.BuyVehicle,
            () => { selectBig.SelectedCar(); menu.LoadSelectedLevelType(); }, () => rewards.TestDriveVideo(true),
            b => { bigs.selectButton = b.select; bigs.cantSelectThisVehicle = b.cantSelect; bigs.buyThisVehicle = b.buy; bigs.notEnoughCoins = b.notEnough; bigs.priceLabel = b.price; bigs.infoLabel = b.info; bigs.infoLabelBg = b.infoBg; bigs.vehicleStats = b.stats; bigs.topSpeed = b.topSpeed; bigs.accel = b.accel; bigs.testDriveButton = b.testDrive; bigs.buyOn = b.on; bigs.buyOff = b.off; bigs.LocalizedTextArgs = b.args; });
        bigs.writeButton = B.Button("Write", bigSelect, () => menu.OpenURL("mailto:cars@crashcars.example")).gameObject;
        B.Button("Upgrade", bigSelect, () => { menu.BigUpgradeMenu(); bupg.PullData(); menu.EnableMenu(menu.bigUpgraderoom); });
        B.Button("Back", bigSelect, () => { showroom.DestroyShowroomCar(); menu.BigShowroomMenu(); menu.EnableMenu(types); });

        // Tank showroom
        TankShowroomHandler tanks = B.Add<TankShowroomHandler>(tankSelect, h =>
        {
            h.unlockByCash = true;
            h.vehiclePrices = new[] { 0, 2500 };
            h.isUnlocked = new bool[2];
            h.speeds = new[] { 60f, 50f };
            h.accels = new[] { 3f, 2f };
            h.menuView = tankSelect;
        });
        SelectTank selectTank = B.Add<SelectTank>(tankSelect);
        // The tank showroom has no Write or Tuning button, and its Upgrade button opens
        // menu.tankMenu.
        ShowroomPanel(tankSelect, tanks, showroom.positiveTankIndex, showroom.negativeTankIndex, tanks.BuyVehicle,
            () => { selectTank.SelectedTank(); menu.LoadSelectedLevelType(); }, () => rewards.TestDriveVideo(false),
            b => { tanks.selectButton = b.select; tanks.cantSelectThisVehicle = b.cantSelect; tanks.buyThisVehicle = b.buy; tanks.notEnoughCoins = b.notEnough; tanks.priceLabel = b.price; tanks.infoLabel = b.info; tanks.infoLabelBg = b.infoBg; tanks.vehicleStats = b.stats; tanks.topSpeed = b.topSpeed; tanks.accel = b.accel; tanks.testDriveButton = b.testDrive; tanks.buyOn = b.on; tanks.buyOff = b.off; tanks.LocalizedTextArgs = b.args; });
        B.Button("Upgrade", tankSelect, () => { menu.TankMenu(); tupg.PullData(); menu.EnableMenu(menu.tankMenu); });
        B.Button("Back", tankSelect, () => { showroom.DestroyShowroomCar(); menu.TankSelectMenu(); menu.EnableMenu(types); });

        // Car upgrade shop
        GameObject upgrade = menu.upgradeMenu = Panel("Upgrade", root);
        // UpgradeShop fills upg's slider, price label and buy image fields directly through out
        // arguments.
        UpgradeShop(upgrade, "Speed", upg.UpgradeTopSpeed, out upg.speedSlider, out upg.speedPriceLabel, out upg.speedBuyImage);
        UpgradeShop(upgrade, "Force", upg.UpgradeDriveForce, out upg.forceSlider, out upg.forcePriceLabel, out upg.forceBuyImage);
        UpgradeShop(upgrade, "Resistance", upg.UpgradeResistance, out upg.resistanceSlider, out upg.resistancePriceLabel, out upg.resistBuyImage);
        upg.hintLabel = B.Label("Hint", upgrade);
        upg.maxOutImage = new Sprite(); upg.noBuyImage = new Sprite(); upg.buyImage = new Sprite();
        upg.maxTopSpeed = 250; upg.maxDriveForce = 4000; upg.maxResistance = 1f; upg.maxUpgrades = 5;
        // The starting and price arrays hold three entries, one per car. The big and tank shops
        // below hold two each, matching their dummies.
        upg.startingTopSpeeds = new[] { 120f, 140f, 170f }; upg.startingDriveForces = new[] { 2000f, 2400f, 3000f }; upg.startingResistances = new[] { 0.4f, 0.5f, 0.6f };
        upg.topSpeedUpgFactor = 10; upg.driveForceUpgFactor = 200; upg.resistanceUpgFactor = 0.05f;
        upg.priceTopSpeed = new[] { 200, 300, 400 }; upg.priceDriveForce = new[] { 250, 350, 450 }; upg.priceResistance = new[] { 150, 250, 350 };
        upg.hints = new[] { "Resistance keeps your parts on longer.", "Speed hits harder." };
        // The upgrades are saved for the selected vehicle before the panel closes; the big and
        // tank shops do the same.
        B.Button("Back", upgrade, () => { upg.SaveDataForSelectedVehicle(); menu.UpgradeMenu(); menu.EnableMenu(carSelect); });

        // Big-car upgrade shop (shown in place of the big showroom, as the car shop)
        GameObject bigUpgrade = menu.bigUpgraderoom = Panel("BigUpgrade", root);
        UpgradeShop(bigUpgrade, "Speed", bupg.UpgradeTopSpeed, out bupg.speedSlider, out bupg.speedPriceLabel, out bupg.speedBuyImage);
        UpgradeShop(bigUpgrade, "Force", bupg.UpgradeDriveForce, out bupg.forceSlider, out bupg.forcePriceLabel, out bupg.forceBuyImage);
        UpgradeShop(bigUpgrade, "Resistance", bupg.UpgradeResistance, out bupg.resistanceSlider, out bupg.resistancePriceLabel, out bupg.resistBuyImage);
        bupg.hintLabel = B.Label("Hint", bigUpgrade);
        bupg.maxOutImage = new Sprite(); bupg.noBuyImage = new Sprite(); bupg.buyImage = new Sprite();
        bupg.maxTopSpeed = 200; bupg.maxDriveForce = 6000; bupg.maxResistance = 1f; bupg.maxUpgrades = 5;
        bupg.startingTopSpeeds = new[] { 100f, 120f }; bupg.startingDriveForces = new[] { 3500f, 4000f }; bupg.startingResistances = new[] { 0.6f, 0.7f };
        bupg.topSpeedUpgFactor = 8; bupg.driveForceUpgFactor = 300; bupg.resistanceUpgFactor = 0.05f;
        bupg.priceTopSpeed = new[] { 300, 400 }; bupg.priceDriveForce = new[] { 350, 450 }; bupg.priceResistance = new[] { 250, 350 };
        bupg.hints = new[] { "Big cars shrug off small ones." };
        B.Button("Back", bigUpgrade, () => { bupg.SaveDataForSelectedVehicle(); menu.BigUpgradeMenu(); menu.EnableMenu(bigSelect); });

        // Tank upgrade shop
        GameObject tankUpgrade = menu.tankMenu = Panel("TankUpgrade", root);
        UpgradeShop(tankUpgrade, "Speed", tupg.UpgradeTopSpeed, out tupg.speedSlider, out tupg.speedPriceLabel, out tupg.speedBuyImage);
        UpgradeShop(tankUpgrade, "ShootForce", tupg.UpgradeShootForce, out tupg.forceSlider, out tupg.forcePriceLabel, out tupg.forceBuyImage);
        UpgradeShop(tankUpgrade, "AimSpeed", tupg.UpgradeAimSpeed, out tupg.aimSpeedSlider, out tupg.aimPriceLabel, out tupg.aimBuyImage);
        tupg.maxOutImage = new Sprite(); tupg.noBuyImage = new Sprite(); tupg.buyImage = new Sprite();
        // Aim speeds in degrees per second, as Turret_CS turns (its own default is 45).
        tupg.maxTopSpeed = 100; tupg.maxShootForce = 5000; tupg.maxAimSpeed = 70f; tupg.maxUpgrades = 5;
        tupg.startingTopSpeeds = new[] { 40f, 35f }; tupg.startingShootForces = new[] { 2000f, 2600f }; tupg.startingAimSpeeds = new[] { 45f, 40f };
        tupg.topSpeedUpgFactor = 4; tupg.shootForceUpgFactor = 250; tupg.aimSpeedUpgFactor = 5f;
        tupg.priceTopSpeed = new[] { 300, 400 }; tupg.priceShootForce = new[] { 350, 450 }; tupg.priceAimSpeed = new[] { 250, 300 };
        B.Button("Back", tankUpgrade, () => { tupg.SaveDataForTank(); menu.TankMenu(); menu.EnableMenu(tankSelect); });

        // Tuning
        GameObject tuningPanel = menu.tuningMenu = Panel("Tuning", root);
        GameObject controls = tuning.tuningControls = B.Go("Controls", tuningPanel);
        foreach (string slot in Slots)
            B.Button(slot, controls, () => tuning.SelectTunePart(slot));
        B.Button("Back", controls, () => { menu.TuningMenu(); menu.EnableMenu(carSelect); });
        GameObject buy = tuning.buyControls = B.Go("Buy", tuningPanel);
        B.Button("Next", buy, tuning.NextPart);
        B.Button("Prev", buy, tuning.PrevPart);
        tuning.buyButton = B.Button("BuyPart", buy, tuning.BuySelectedPart).gameObject;
        // The price label sits two levels down, under PricePanel/Frame inside Buy.
        tuning.priceLabel = B.Label("Price", B.Go("Frame", B.Go("PricePanel", buy)));
        B.Button("Back", buy, tuning.BackFromTuningBuy);
    }

    /// <summary>
    /// Adds a mode button to the game-type panel together with a CheckLoggedUI. That component goes
    /// to showroomMenu when signed in and to notLogged otherwise. The big flag chooses between the
    /// big showroom and the normal one. On click, the button sets the mode, turns tank run off and
    /// records the selection panel, then checks sign-in. It returns the button so the caller can
    /// append listeners that run after these.
    /// </summary>
    static Button CarMode(MenuHandlerMainMenu menu, ModeManager mode, TankRunManager tankRun, string name, ModeManager.ModeType modeType, GameObject levels, GameObject showroomMenu, bool big, GameObject notLogged)
    {
        GameObject types = menu.gameTypeMenu;
        Button button = B.Button(name, types);
        CheckLoggedUI check = B.Add<CheckLoggedUI>(button.gameObject, c => { c.currentMenu = types; c.nextMenu = showroomMenu; c.notLoggedMenu = notLogged; c.showShowroom = !big; c.showBigShowroom = big; });
        button.onClick.AddListener(() => { mode.SetActiveModeByIndex((int)modeType); tankRun.SetTankRunMode(false); menu.SetSelectedLevelType(levels); check.CheckSignStatusAndLoadMenu(); });
        return button;
    }

    /// <summary>
    /// Builds Level1 through Level3 on a selection panel, with Back returning to the mode list.
    /// index copies i because a for-loop variable is shared across iterations: without the copy
    /// every button would pass 3. Level2 calls SetSelectedLevel(1), opens the loading panel and
    /// refreshes the shared stats.
    /// </summary>
    static void LevelButtons(MenuHandlerMainMenu menu, GameObject selection, GameObject loading, PlayerStats stats, GameObject types)
    {
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            B.Button("Level" + (i + 1), selection, () => { menu.SetSelectedLevel(index); menu.EnableMenu(loading); stats.UpdateStats(); });
        }
        B.Button("Back", selection, () => menu.EnableMenu(types));
    }

    /// <summary>
    /// Builds a Minus and Plus row and returns its Value label for the caller to keep.
    /// </summary>
    static Text Setting(GameObject panel, string name, System.Action<bool> change)
    {
        GameObject row = B.Go(name, panel);
        B.Button("Minus", row, () => change(false));
        B.Button("Plus", row, () => change(true));
        return B.Label("Value", row);
    }

    /// <summary>
    /// Builds a row with a Level slider, a Price label and a Buy button, and hands back the Buy
    /// button's Image.
    /// </summary>
    static void UpgradeShop(GameObject panel, string name, UnityEngine.Events.UnityAction upgrade, out Slider slider, out Text price, out Image buyImage)
    {
        GameObject row = B.Go(name, panel);
        slider = B.Slider("Level", row);
        price = B.Label("Price", row);
        buyImage = B.Button("Buy", row, upgrade).GetComponent<Image>();
    }

    /// <summary>
    /// Carries the widgets ShowroomPanel builds to the wire callback. Each instance gets its own on
    /// and off sprites.
    /// </summary>
    class ShowroomWidgets
    {
        public GameObject select, cantSelect, buy, notEnough, infoBg, stats;
        public Text price, info;
        public Slider topSpeed, accel;
        public Button testDrive;
        public LeanLocalizedTextArgs args;
        public Sprite on = new Sprite(), off = new Sprite();
    }

    /// <summary>
    /// CantSelect and NotEnoughCoins are built with the active argument false. The price label
    /// starts as "Price: ${0}" and carries LeanLocalizedTextArgs on the same object. wire runs
    /// last, after every widget field is set.
    /// </summary>
    static void ShowroomPanel(GameObject panel, MonoBehaviour handler, UnityEngine.Events.UnityAction next, UnityEngine.Events.UnityAction prev,
        UnityEngine.Events.UnityAction buy, UnityEngine.Events.UnityAction select, UnityEngine.Events.UnityAction testDrive, System.Action<ShowroomWidgets> wire)
    {
        ShowroomWidgets w = new ShowroomWidgets();
        B.Button("Next", panel, next);
        B.Button("Prev", panel, prev);
        w.buy = B.Button("Buy", panel, buy).gameObject;
        w.select = B.Button("Select", panel, select).gameObject;
        w.cantSelect = B.Go("CantSelect", panel, false);
        w.notEnough = B.Go("NotEnoughCoins", panel, false);
        B.Label("Message", w.notEnough);
        w.infoBg = B.Go("InfoBg", panel);
        w.price = B.Label("Price", panel, "Price: ${0}");
        w.args = B.Add<LeanLocalizedTextArgs>(w.price.gameObject);
        w.info = B.Label("Info", panel);
        w.stats = B.Go("Stats", panel);
        w.topSpeed = B.Slider("TopSpeed", w.stats);
        w.accel = B.Slider("Acceleration", w.stats);
        // 250 equals the car shop's maxTopSpeed. The speeds in every showroom, at most 170, and
        // the accels, at most 8, stay within these maxima.
        w.topSpeed.maxValue = 250; w.accel.maxValue = 10;
        w.testDrive = B.Button("TestDrive", panel, testDrive);
        B.Add<CashStartButton>(B.Button("GetCoins", panel).gameObject);
        wire(w);
    }
}
