/*
 * Registers a builder for each gameplay scene name and assembles that scene's whole hierarchy in
 * code. Register maps every name to BuildRound with a configure callback. BuildRound creates the
 * managers, levels, cameras, HUD, menus, world objects and simulator components, wiring each field
 * by reference, and invokes configure last so that a scene's flags override the defaults set along
 * the way. Helpers such as Vehicle, Level and PickUp build reusable subtrees, and
 * VehicleListPrefabs fills the vehicle catalogue with objects from Build.Prefab. Objects that are
 * later found by path or by GetComponentInChildren must already exist under the exact names used
 * here, so creation order matters.
 */
using System;
using System.Collections.Generic;
using EVP;
using UnityEngine;
using UnityEngine.UI;

// The gameplay scenes: one builder per scene name that the code loads. Each builds a round as the
// Inspector would: managers with their flags, the levels, the HUD and end screens, VehicleList's prefabs.
public static class GameScenes
{
    // Arena scenes that MainMenu's arena buttons pass to MPLevelManager.StartArena*(scene); the
    // active mode (ModeManager) decides endless, survival, big vehicle, tank, tank run or mech.
    public static readonly string[] ArenaScenes = { "Arena1", "Arena2" };

    /// <summary>
    /// Each registered lambda builds a fresh round when it is invoked. The callbacks only change
    /// flags on top of BuildRound's defaults; for example, GameScene requires both coins and rings
    /// for a win.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("GameScene", () => BuildRound("GameScene", r => { Gm(r).collectCoinsForWin = true; Gm(r).passRingsForWin = true; }));
        Engine.RegisterScene("FreeDrive", () => BuildRound("FreeDrive", r => Gm(r).isFreeDrive = true));
        Engine.RegisterScene("GameSceneSP", () => BuildRound("GameSceneSP", r =>
        {
            GameManager gm = Gm(r);
            // These undo the three defaults that BuildRound gives every GameManager, all true. The
            // spawner's multiplayerEnabled, which BuildRound sets to false, is turned on here.
            gm.overrideMultiplayer = false; gm.syncStart = false; gm.brakeOnStart = false;
            r.GetComponentInChildren<SceneVehicleSpawner>().multiplayerEnabled = true;
        }));
        Engine.RegisterScene("GameSceneSP_Endless", () => BuildRound("GameSceneSP_Endless", r => Gm(r).sendScoreAtFail = true));
        Engine.RegisterScene("GameSceneSP_Free", () => BuildRound("GameSceneSP_Free", r => Gm(r).isFreeDrive = true));
        Engine.RegisterScene("GameSceneSP_Race", () => BuildRound("GameSceneSP_Race", r => Gm(r).isRace = true));
        Engine.RegisterScene("GameSceneSP_Speed", () => BuildRound("GameSceneSP_Speed", r =>
        {
            Gm(r).isSpeedParking = true;
            // BuildRound has already given every level a LevelTime of 300 seconds, enabled only in
            // arena scenes. This replaces it with an enabled 30-second limit, and passing true
            // includes levels that are inactive.
            foreach (LevelTime lt in r.GetComponentsInChildren<LevelTime>(true)) { lt.isEnabled = true; lt.timeToComplete = 30; }
        }));
        Engine.RegisterScene("GameSceneSP_Crash", () => BuildRound("GameSceneSP_Crash", r =>
        {
            Gm(r).isCrashMode = true;
            // ComboManager is added disabled in BuildRound; only the crash scene turns it on,
            // together with a 60-second limit.
            r.GetComponentInChildren<ComboManager>().enabled = true;
            foreach (LevelTime lt in r.GetComponentsInChildren<LevelTime>(true)) { lt.isEnabled = true; lt.timeToComplete = 60; }
        }));
        Engine.RegisterScene("GameSceneSP_Arena", () => BuildRound("GameSceneSP_Arena", r => Gm(r).isArenaMode = true));
        foreach (string arena in ArenaScenes)
        {
            // Copies the loop variable so that each registered lambda keeps its own scene name,
            // Arena1 or Arena2.
            string name = arena;
            // Arena1 and Arena2 are the only scenes that set both isArenaMode and isArenaEndless;
            // GameSceneSP_Arena sets isArenaMode alone.
            Engine.RegisterScene(name, () => BuildRound(name, r => { Gm(r).isArenaMode = true; Gm(r).isArenaEndless = true; }));
        }
    }

    /// <summary>
    /// Searches the whole round, inactive objects included, and returns the first GameManager
    /// found; BuildRound creates exactly one, under GameManagers.
    /// </summary>
    static GameManager Gm(GameObject root) { return root.GetComponentInChildren<GameManager>(true); }

    /// <summary>
    /// An exact match against ArenaScenes, so GameSceneSP_Arena is not an arena here and is handled
    /// separately as threeArena.
    /// </summary>
    static bool IsArena(string scene) { return Array.IndexOf(ArenaScenes, scene) >= 0; }

    // A standard round named sceneName; configure sets that scene's flags before Awake/Start run.
    public static GameObject BuildRound(string sceneName, Action<GameObject> configure)
    {
        // Every scene falls into one of three kinds: arena (Arena1, Arena2), the three-opponent
        // arena, or race, which covers every other name including FreeDrive and all the GameScene
        // variants.
        bool arena = IsArena(sceneName), threeArena = sceneName == "GameSceneSP_Arena";
        bool race = !arena && !threeArena;
        GameObject root = Build.Go(sceneName);

        // Managers read in Start by other scripts come first, so their own Start has run by then.
        Build.Add<ModeManager>("ModeManager", root);
        // VehicleListPrefabs serves as the setter, so every prefab field is filled right after the
        // component is added.
        Build.Add<VehicleList>("VehicleList", root, VehicleListPrefabs);
        GameObject services = Build.Go("Services", root);
        Build.Add<AdManager>(services); Build.Add<AnalyticsManager>(services);
        // Leaderboard IDs for the arena-related modes; the level and score IDs come from Level,
        // and the survival and hunt IDs from ArenaEndlessManager.
        Build.Add<LeaderboardManager>(services, l =>
        {
            l.arenaLeaderboardID = "lb_arena"; l.warLeaderboardID = "lb_war"; l.tankLeaderboardID = "lb_tank";
            l.runLeaderboardID = "lb_run"; l.mechLeaderboardID = "lb_mech";
        });
        // Each achievement pairs a type string with an id and a goal: 10 for Kills and 5000 for
        // TotalCoins.
        Build.Add<AchievementsManager>(services, a => a.achievements = new[]
        {
            new AchievementsManager.Achievement { type = "Kills", id = "ach_kills_10", goal = 10 },
            new AchievementsManager.Achievement { type = "TotalCoins", id = "ach_coins_5000", goal = 5000 },
        });
        Build.Add<PlayerData>(services);
        Build.Add<MissionManager>("Missions", root, m => m.allMissions = Missions());
        // The AudioSource is created first so that Soundtracks sits on the same object; its single
        // clip is 120 seconds long.
        Build.Add<Soundtracks>(Build.Add<AudioSource>("Soundtracks", root).gameObject, s => s.clips = new[] { Clip("Soundtrack", 120) });

        // Levels: "FreeDrive" for LoadFreeDrive, else "Level 1" to "Level 3" (the menu's three, NextLevel, QuickSceneMatch).
        GameObject levelsGo = Build.Go("Levels", root);
        // FreeDrive gets one level named FreeDrive, both arena kinds get a single Level 1, and
        // every other scene gets Level 1 to Level 3. levels[0] is used below for the start point
        // and the AI spawns, so this array is never empty.
        string[] levelNames = sceneName == "FreeDrive" ? new[] { "FreeDrive" } : arena || threeArena ? new[] { "Level 1" } : new[] { "Level 1", "Level 2", "Level 3" };
        List<GameObject> levels = new List<GameObject>();
        foreach (string ln in levelNames)
            levels.Add(Level(ln, levelsGo, sceneName));
        // SimpleLevelManager receives the levels in creation order, so index 0 is Level 1, or
        // FreeDrive.
        Build.Add<SimpleLevelManager>(levelsGo, s => s.levels = levels.ToArray());
        Build.Add<TimeManager>("TimeManager", root);
        GameObject sim = Build.Go("SimulatorManager", root);
        Build.Add<SimulatorManager>(sim);

        // Cameras: the follow camera (tagged, Camera on a child as ArenaHandler and Billboard expect).
        GameObject camGo = Build.Go("MainCamera", root); camGo.tag = "MainCamera";
        // vcc is later handed both to GameManager and to the vehicle spawner.
        VehicleCameraController vcc = Build.Add<VehicleCameraController>(camGo);
        Build.Add<VehicleCamera>(camGo);
        Build.Add<Camera>("Camera", camGo);
        GameObject camConfig = Build.Go("CamConfig", root);
        // HuntCam starts inactive; ArenaEndlessManager receives the two objects as its normal and
        // hunt camera settings.
        GameObject normalCam = Build.Go("NormalCam", camConfig), huntCam = Build.Go("HuntCam", camConfig, false);
        foreach (GameObject cfg in new[] { normalCam, huntCam })
        {
            // Both configs get the same three local positions: Behind (0, 3, -8), Far (0, 6, -14)
            // and Hood (0, 1.5, 0.5), with a NextCamPosition beside them on the config object.
            At(Build.Go("Behind", cfg), 0, 3, -8); At(Build.Go("Far", cfg), 0, 6, -14); At(Build.Go("Hood", cfg), 0, 1.5f, 0.5f);
            Build.Add<NextCamPosition>(cfg);
        }

        // UI: gameplay HUD, loading screen, options, exit prompt, end screens, refill offer.
        GameObject ui = Build.Go("UI", root);
        // Created early because the HUD and options buttons below bind its methods directly; its
        // canvas and label fields are assigned only after every screen exists.
        MenuHandlerGameplay menu = Build.Add<MenuHandlerGameplay>(ui);
        GameObject hud = Build.Go("HUD", root);
        GameObject loading = Build.Go("Loading", root);
        // Options, the exit prompt, both end screens, the refill offer and the fade start
        // inactive, while the HUD and the loading screen start active.
        GameObject options = Build.Go("Options", root, false);
        GameObject exit = Build.Go("ExitMenu", root, false);
        GameObject gameOver = Build.Go("GameOver", root, false);
        GameObject gameWin = Build.Go("GameWin", root, false);
        GameObject refill = Build.Go("RefillPopup", root, false);
        GameObject fade = Build.Go("Fade", root, false);
        Build.Image("Image", fade);

        Text cash = Build.Label("CashLabel", hud, "Cash Earned: $0");
        Text opp = Build.Label("OpponentsLabel", hud);
        GameObject healthPanel = Build.Go("Health", hud);
        Slider playerSlider = Build.Slider("PlayerHealth", healthPanel);
        Text coinsLabel = Build.Label("Coins", Build.Go("CoinsPanel", hud));
        Text ringsLabel = Build.Label("Rings", Build.Go("RingsPanel", hud));
        // Four hidden notices. The notification object is shared with ArenaEndlessManager and, in
        // the three-opponent arena, with ArenaManager.
        GameObject notification = Note("Notification", hud), repair = Note("RepairLabel", hud), powerUpLabel = Note("PowerUpLabel", hud), lostPoints = Note("LostPoints", hud);
        GameObject raceInfoStatic = Build.Label("RaceInfoStatic", hud, "Race the opponent to the finish").gameObject;
        // Active only in race rounds; ComboManager receives it as maxDamageLabel.
        GameObject maxDamage = Build.Go("MaxDamage", hud, race);
        Build.Image("Bg", maxDamage); Build.Label("Text", maxDamage, "Max Combo Damage: $0");
        GameObject sloMo = Build.Go("SloMoCam", hud, false);
        GameObject sloBg = Build.Image("Bg", sloMo).gameObject, sloText = Build.Label("Text", sloMo, "SLOW MOTION").gameObject;
        Build.Add<SloMoCamUI>(sloMo, s => { s.bgImg = sloBg; s.textLabel = sloText; });
        GameObject semaphoreGo = Build.Go("Semaphore", hud);
        // The sprites carry names only; SemaphoreBar gets them in order as onelight, twolights and
        // threelights.
        Sprite[] lights = { new Sprite { name = "OneLight" }, new Sprite { name = "TwoLights" }, new Sprite { name = "ThreeLights" } };
        Image currentLight = Build.Image("Light", semaphoreGo);
        AudioSource warm = Sound("Warm", semaphoreGo, 0.5f), go = Sound("Go", semaphoreGo, 0.5f);
        SemaphoreBar semaphore = Build.Add<SemaphoreBar>(semaphoreGo, s =>
        {
            s.currentlight = currentLight; s.onelight = lights[0]; s.twolights = lights[1]; s.threelights = lights[2];
            s.semaphoreWarm = warm; s.semaphoreGo = go;
        });
        GameObject controls = Build.Go("Controls", hud);
        // Bound as method groups, so each listener targets this menu instance.
        Build.Button("Pause", hud, menu.PauseGame);
        Build.Button("OptionsButton", hud, menu.OptionsMenu);
        // Respawn: at the last passed checkpoint in races, at the level start (after a count) in arenas.
        Button respawn = Build.Button("Respawn", hud);
        Button camButton = Build.Button("CamButton", hud);
        GameObject nitro = Build.Button("Nitro", controls).gameObject, handbrake = Build.Button("Handbrake", controls).gameObject;
        Button shoot = Build.Button("Shoot", controls);
        ShootUITimeout shootTimeout = Build.Add<ShootUITimeout>(shoot.gameObject);
        // Gm(root) is resolved at click time because GameManager is only added further down;
        // ShootUITimeout.Cooldown is called after the shell is fired.
        shoot.onClick.AddListener(() => { Gm(root).FireTankShell(); shootTimeout.Cooldown(); });
        Button lockTarget = Build.Button("LockTarget", controls);
        TankLockTarget lockToggle = Build.Add<TankLockTarget>(lockTarget.gameObject, t => { t.lockOffColor = Color.white; t.lockOnColor = Color.red; });
        lockTarget.onClick.AddListener(lockToggle.LockToggleOnClick);
        // TankUISetup receives the four control objects; the nitro and handbrake buttons get no
        // listener here.
        Build.Add<TankUISetup>(controls, t => { t.nitroUI = nitro; t.shootUI = shoot.gameObject; t.handbrakeUI = handbrake; t.locktargetUI = lockTarget.gameObject; });
        // RewardButton adds a CashStartButtonGameplay whose setter turns on bonusMoney. The button
        // is shown only in Arena1 and Arena2.
        Button bonus = RewardButton("BonusMoney", hud, "DOUBLE CASH", c => c.bonusMoney = true);
        Build.Add<Animator>(bonus.gameObject);
        bonus.gameObject.SetActive(arena);

        // The loading title starts as the scene name; ArenaEndlessManager also receives this label
        // and the how-to label.
        Text loadingTitle = Build.Label("Title", loading, sceneName);
        Text loadingHowTo = Build.Label("HowTo", loading, "Press Play to start.");

        Image soundSprite = Build.Image("SoundIcon", options);
        // Resume ends the pause button's pause; Back closes the options button's menu.
        Build.Button("Resume", options, menu.PauseGame);
        // OptionsMenu runs, then EnableMenu; the lambda reads menu.gameplayCanvas when clicked, so
        // the later assignment of the HUD is already in place.
        Build.Button("Back", options, menu.OptionsMenu).onClick.AddListener(() => menu.EnableMenu(menu.gameplayCanvas));
        Build.Button("Sound", options, menu.EnableSound);
        Build.Button("ResetCar", options, menu.ResetCar);
        Build.Button("Restart", options, menu.RestartScene);
        Build.Button("MainMenu", options, menu.MainMenu);
        Build.Button("MoreGames", options, () => menu.OpenURL("https://example.com/more-games"));
        // Exit opens the exit prompt, and that prompt's No returns to options rather than to the
        // HUD.
        Build.Button("Exit", options, () => menu.EnableMenu(exit));
        Build.Label("Question", exit, "Quit the game?");
        Build.Button("Yes", exit, menu.Exit);
        Build.Button("No", exit, () => menu.EnableMenu(options));

        // End screens: their labels compute their text when the screen first shows (Start).
        GameObject overSteps = Build.Go("Steps", gameOver, false), overButtons = Build.Go("Buttons", gameOver, false);
        // Arena rounds show a best score together with a hidden high-score alert; other rounds
        // show a single GameOverInfo label.
        if (arena)
        {
            Build.Label("Title", gameOver, "GAME OVER");
            Text alert = Build.Label("HighScoreAlert", overSteps);
            alert.gameObject.SetActive(false);
            Build.Add<HighScoreInfo>(Build.Label("BestScore", overSteps).gameObject, h => h.highScoreAlert = alert);
        }
        else
            Build.Add<GameOverInfo>(Build.Label("Info", gameOver, "GAME OVER").gameObject);
        Build.Button("Restart", overButtons, menu.RestartScene);
        Build.Button("MainMenu", overButtons, menu.MainMenu);
        // EndGameHelper gets one step (the hidden Steps object) and the hidden buttons; steps two
        // and three are empty arrays, not null.
        Build.Add<EndGameHelper>(gameOver, h => { h.stepOne = new[] { overSteps }; h.stepTwo = new GameObject[0]; h.stepThree = new GameObject[0]; h.buttons = new[] { overButtons }; });
        Build.Label("Title", gameWin, "LEVEL COMPLETE");
        Text unlocked = Build.Label("Unlocked", gameWin, "Next level unlocked!");
        unlocked.gameObject.SetActive(false);
        // The unlocked notice starts hidden and is handed to RaceInfoUI.
        Build.Add<RaceInfoUI>(Build.Label("RaceInfo", gameWin).gameObject, x => x.unlockedYeah = unlocked);
        Build.Add<DisplayTotal>(Build.Label("Total", gameWin).gameObject);
        // Free drive is a single level: its win screen has no next level.
        Build.Button("NextLevel", gameWin, menu.NextLevel).gameObject.SetActive(sceneName != "FreeDrive");
        Build.Button("Restart", gameWin, menu.RestartScene);
        Build.Button("MainMenu", gameWin, menu.MainMenu);
        Build.Label("Offer", refill, "Almost wrecked! Watch a video to repair?");
        // ArenaEndlessManager later finds this button with refill.transform.Find("RefillHealth"),
        // so its name must stay as it is.
        RewardButton("RefillHealth", refill, "REPAIR", c => c.refillHealth = true);
        RewardButton("NoThanks", refill, "NO THANKS", c => c.noThanks = true);

        // Play marks the player ready and hides the loading screen; like Shoot, it looks up the
        // GameManager only when clicked.
        Build.Button("Play", loading, () => { Gm(root).SetPlayerReady(); menu.DisableMenu(loading); });

        // The remaining MenuHandlerGameplay fields are set here, once every screen and label they
        // point to exists.
        menu.totalEnergyBar = Build.Slider("Energy", hud); menu.totalHPBar = Build.Slider("HP", hud);
        menu.totalPointsLabel = Build.Label("Points", hud);
        menu.overSpeedBar = Build.Add<Animator>("OverSpeed", hud);
        menu.coinsNumberLabel = coinsLabel; menu.ringsNumberLabel = ringsLabel;
        menu.gameplayCanvas = hud; menu.gameoverCanvas = gameOver; menu.gamewinCanvas = gameWin; menu.loadingCanvas = loading;
        menu.exitMenu = exit; menu.optionsMenu = options; menu.soundSprite = soundSprite;
        menu.soundsONSprite = new Sprite { name = "SoundOn" }; menu.soundsOFFSprite = new Sprite { name = "SoundOff" };
        // The sound effects are half-second clips, except the blast, which lasts one second.
        menu.batterySFX = Clip("Battery", 0.5f); menu.coinsSFX = Clip("Coins", 0.5f); menu.lowBatterySFX = Clip("LowBattery", 0.5f);
        menu.crashSFX = Clip("Crash", 0.5f); menu.blastSFX = Clip("Blast", 1);
        menu.lostPointsLabel = lostPoints; menu.disabledOnWeb = new GameObject[0]; menu.fadeBG = fade; menu.refillPopup = refill;

        // A bare object placed 20 units behind the round's origin.
        At(Build.Go("Wall", root), 0, 0, -20);

        // The world: collectables, rings, power-ups and coins, traffic, a gate, effects.
        CollectableObjets collectables = Build.Add<CollectableObjets>("Collectables", root, c =>
        {
            c.batteryName = "Battery"; c.twentyFiveDollarsName = "Coin25"; c.fiftyDollarsName = "Coin50";
            c.hundredDollarsName = "Coin100"; c.fiveHundredDollarsName = "Coin500";
        });
        if (race)
        {
            // z is raised before each use, so Coin25, Coin50 and Coin100 stand at z 20, 30 and 40
            // under Collectables, each with a rendered Mesh child.
            float z = 10;
            foreach (string coin in new[] { "Coin25", "Coin50", "Coin100" })
                Mesh(Build.Go("Mesh", At(Build.Go(coin, collectables.gameObject), 0, 0, z += 10)));
        }
        // The ring names set here match the children that race rounds place below: a big ring at
        // (5, 0, 30) and a small one at (-5, 0, 60).
        PassableRings rings = Build.Add<PassableRings>("Rings", root, p => { p.ringBigName = "RingBig"; p.ringMediumName = "RingMedium"; p.ringSmallName = "RingSmall"; });
        if (race)
        {
            Mesh(At(Build.Go("RingBig", rings.gameObject), 5, 0, 30));
            Mesh(At(Build.Go("RingSmall", rings.gameObject), -5, 0, 60));
        }
        // Online part (single player keeps it for the position messages and the opponent label).
        GameObject mpGo = Build.Go("MPManager", root);
        Build.Add<GPGSActions>(mpGo);
        GameObject opponentEnd = Build.Label("OpponentFinished", hud, "Opponent finished!").gameObject;
        GameObject disconnect = Note("Disconnected", hud);
        MP_GameManager mp = Build.Add<MP_GameManager>(mpGo, m =>
        {
            // disconnectTimer is the Text on the Note label itself, so the notice and its
            // countdown are one object; the notice time is 10 and the end time 0.
            m.opponentEndLabel = opponentEnd; m.disconnectNotice = disconnect; m.disconnectTimer = disconnect.GetComponent<Text>();
            m.disconnectNoticeTime = 10; m.disconnectEndTime = 0;
        });

        GameObject gmGo = Build.Go("GameManagers", root);
        AudioSource endSound = Sound("SoundWin", gmGo, 2);
        // GameManager is added only after everything it references exists: collectables, rings,
        // fade, the MP object, the semaphore and the camera controller. The multiplayer and start
        // flags set here are defaults that configure callbacks may undo.
        GameManager gm = Build.Add<GameManager>(gmGo, g =>
        {
            g.globalTimeScale = 1; g.globalTargetFrameRate = 60; g.overrideMultiplayer = true; g.syncStart = true; g.brakeOnStart = true;
            g.collectableObjects = collectables; g.passableRings = rings; g.coinObjectString = "Coin"; g.energyObjectString = "Battery"; g.ringObjectString = "Ring";
            g.fadePanel = fade; g.mpObject = mpGo; g.raceInfoStaticLabel = raceInfoStatic;
            // A new material on the built-in particle shader, looked up by name with Shader.Find.
            g.parkingSportParticleMat = new Material(Shader.Find("Particles/Standard Unlit")) { name = "ParkingParticle" };
            g.vcc = vcc; g.endOfLevelSound = endSound; g.semaphore = semaphore; g.useGearbox = true;
            g.detonationPrefab = Effect("Detonation", 2);
        });
        // The respawn button was created without a listener because GameManager did not yet exist.
        // Race rounds bind the checkpoint reset, and both arena kinds bind the spawn-point reset.
        respawn.onClick.AddListener(race ? gm.ResetCarToLastCheckpoint : gm.ResetVehicleAtSpawnPoint);

        // Spawns the chosen vehicle at the level's start (the Inspector start is Level 1's).
        GameObject spawnerGo = At(Build.Go("VehicleSpawner", root), 0, 0, 5);
        Build.Add<SceneVehicleSpawner>(spawnerGo, s =>
        {
            // Both arena kinds use arenaMode; every race scene, FreeDrive included, uses
            // freeRoamMode.
            s._gameType = arena || threeArena ? SceneVehicleSpawner.GameType.arenaMode : SceneVehicleSpawner.GameType.freeRoamMode;
            // The path matches the Start/StartingPosition children that Level creates.
            // multiplayerEnabled starts false, and only GameSceneSP turns it on.
            s.startingPosition = levels[0].transform.Find("Start/StartingPosition"); s.cameraObject = vcc; s.mp = mp; s.multiplayerEnabled = false;
        });

        // Traffic looks for the spawned player in its Start.
        if (sceneName == "GameScene" || sceneName == "FreeDrive")
        {
            // Traffic, the gate, the sign and the sparks exist only in GameScene and FreeDrive;
            // the two traffic cars stand 3 units to the side, at z 10 and z 80.
            GameObject traffic = Build.Go("Traffic", root);
            Build.Add<TrafficPooling>(traffic);
            TrafficCar("TrafficCar1", traffic, 10);
            TrafficCar("TrafficCar2", traffic, 80);
            GameObject gate = Build.Go("Gate", root);
            // The arm's hinge turns between 0 and 90 degrees with limits and motor on;
            // RotatorOpenClose on the gate has a topPause and a bottomPause of 2.
            HingeJoint arm = Build.Add<HingeJoint>("Arm", gate, h => { h.limits = new JointLimits { min = 0, max = 90 }; h.useLimits = true; h.useMotor = true; });
            Build.Add<RotatorOpenClose>(gate, g => { g.topPause = 2; g.bottomPause = 2; });
            Build.Add<Billboard>("Sign", root);
            Build.Add<SelfDestroy>("Sparks", root);
        }

        // Simulator: level selection, the arena rules, power-ups and combos on one object.
        Transform arenaSpawns = levels[0].transform.Find("AISpawns");
        // Added to every round but enabled only in Arena1 and Arena2; its spawn positions are
        // Level 1's AISpawns.
        Build.Add<ArenaEndlessManager>(sim, a =>
        {
            a.playerSlider = playerSlider; a.notificationLabel = notification; a.repairLabel = repair;
            a.normalCamSettings = normalCam; a.huntCamSettings = huntCam; a.oppCounterLabel = opp; a.dmgCounterLabel = cash;
            a.spawnPositions = arenaSpawns; a.loadingTitleLabel = loadingTitle; a.loadingHowToLabel = loadingHowTo;
            a.miniMap = Build.Add<MiniMap>("MiniMap", hud); a.bonusMoneyButton = bonus.gameObject;
            a.refilHealthButton = refill.transform.Find("RefillHealth").gameObject; a.survivalLID = "lb_survival"; a.huntLID = "lb_hunt";
            a.enabled = arena;
        });
        GameObject spots = Build.Go("PowerUpSpots", root), coinSpots = Build.Go("CoinSpots", root);
        // Power-up spots run from x 15 to 75 and coin spots from x -15 to -90, all at z 20.
        for (int i = 1; i <= 5; i++) At(Build.Go("Spot" + i, spots), i * 15, 0, 20);
        for (int i = 1; i <= 6; i++) At(Build.Go("Spot" + i, coinSpots), -i * 15, 0, 20);
        List<GameObject> powerUps = new List<GameObject>(), coins = new List<GameObject>();
        // Only arena rounds create the four scene power-ups, each named after its effect; other
        // rounds leave the list empty.
        if (arena)
            foreach (PowerUp.Effect t in new[] { PowerUp.Effect.Repair, PowerUp.Effect.Boost, PowerUp.Effect.Explosion, PowerUp.Effect.Strength })
                powerUps.Add(PickUp(t.ToString(), root, t, 0));
        // Survival coins only in the scene that survival and tank run play (ArenaEndlessManager spawns them there).
        if (sceneName == ArenaScenes[1])
            foreach (int value in new[] { 25, 50, 100 })
                coins.Add(PickUp("Coin" + value, root, PowerUp.Effect.Coin, value));
        // PowerUpManager always gets a med-kit prefab, and it gets empty arrays when the round has
        // no power-ups or coins.
        Build.Add<PowerUpManager>(sim, p =>
        {
            p.spawnDelay = 5; p.powerUpLabel = powerUpLabel; p.medKit = PickUpPrefab("MedKit", PowerUp.Effect.Repair);
            p.spawnPositions = spots.transform; p.powerUps = powerUps.ToArray(); p.coinSpawnPositions = coinSpots.transform; p.coins = coins.ToArray();
        });
        // Adds CamConfigSwitch to camConfig and binds its ChangeCamPosition to the camera button
        // in one step.
        camButton.onClick.AddListener(Build.Add<CamConfigSwitch>(camConfig).ChangeCamPosition);
        // ComboManager starts disabled with empty damage and part lists; GameSceneSP_Crash enables
        // it in its configure callback.
        Build.Add<ComboManager>(sim, c => { c.timeStepMax = 2; c.crashSloMoCam = sloMo; c.maxDamageLabel = maxDamage; c.comboDamages = new float[0]; c.partHitList = new string[0]; c.enabled = false; });

        // Only GameSceneSP_Arena builds the three opponents, passing the shared notification label
        // and Level 1.
        if (threeArena)
            ThreeOpponentArena(root, hud, controls, notification, levels[0]);

        // LevelTime reads its isEnabled in Start, after GameManager.Start has set it for tank and survival rounds.
        // Arena rounds last five minutes (kills add time); the other rounds have no limit unless their scene sets one.
        foreach (GameObject level in levels)
            Build.Add<LevelTime>(level, t => { t.timeToComplete = 300; t.isEnabled = arena; });
        // configure runs last, so its settings replace any default set above, such as the
        // LevelTime limits and the GameManager flags.
        configure?.Invoke(root);
        return root;
    }

    // One level: start point, checkpoints, finish (parking spot), AI spawn points and its rules; its boards are its scene's own.
    static GameObject Level(string name, GameObject parent, string sceneName)
    {
        // Builds the children that other code finds by path, Start/StartingPosition and AISpawns,
        // so those names must not change.
        GameObject level = Build.Go(name, parent);
        Build.Go("StartingPosition", Build.Go("Start", level));
        GameObject cps = Build.Go("Checkpoints", level);
        // Checkpoints CP1 to CP3 stand at z 50, 100 and 150, ahead of the parking spot at z 200.
        for (int i = 1; i <= 3; i++) Mesh(At(Build.Go("CP" + i, cps), 0, 0, i * 50));
        GameObject spot = At(Build.Go("ParkingSpot", level), 0, 0, 200);
        spot.tag = "ParkingSpot";
        Text timer = Build.Label("Timer", spot);
        timer.gameObject.SetActive(false);
        Build.Add<ParkingSpot>(spot, p => p.timerText = timer);
        GameObject spawns = Build.Go("AISpawns", level);
        // Four AI spawns at x -30, -10, 10 and 30, all at z 60.
        for (int i = 1; i <= 4; i++) At(Build.Go("Spawn" + i, spawns), i * 20 - 50, 0, 60);
        // The level part of the ID is the text after the last space: Level 2 in GameScene gives
        // lb_GameScene_level_2. FreeDrive has no space, so LastIndexOf returns -1, the whole name
        // is kept, and the ID is lb_FreeDrive_level_FreeDrive.
        Build.Add<CheckpointManager>(level, c => { c.LevelCheckpoints = cps.transform; c.leaderboardID = "lb_" + sceneName + "_level_" + name.Substring(name.LastIndexOf(' ') + 1); });
        Build.Add<LevelScore>(level, s => { s.winScore = 1000; s.leaderboardID = "lb_" + sceneName + "_score"; });
        // Two preset entries in parallel lists, entry i of names matching entry i of times.
        Build.Add<PositionManager>(level, p => { p.names = new List<string> { "Player", "NaN" }; p.times = new List<string> { "01:05", "01:12" }; });
        return level;
    }

    // GameSceneSP_Arena: three opponents tracked by ArenaManager, and ArenaHandler's intro.
    static void ThreeOpponentArena(GameObject root, GameObject hud, GameObject controls, GameObject notification, GameObject level)
    {
        // The three AI cars are placed inside the round without the billboard health bar; their
        // health appears on HUD sliders instead.
        GameObject opponents = Build.Go("Opponents", root);
        DamageManager[] ai = new DamageManager[3];
        Slider[] bars = new Slider[3];
        for (int i = 0; i < 3; i++)
        {
            ai[i] = AiCar("AI" + (i + 1), opponents, 4, false).GetComponent<DamageManager>();
            // The opponents stand at x -20, 0 and 20, at z 60.
            At(ai[i].gameObject, i * 20 - 20, 0, 60);
            bars[i] = Build.Slider("AI" + (i + 1) + "Health", hud);
        }
        Slider playerBar = Build.Slider("ArenaPlayerHealth", hud);
        Build.Add<ArenaManager>("ArenaManager", root, a =>
        {
            a.ai1 = ai[0]; a.ai2 = ai[1]; a.ai3 = ai[2];
            a.ai1slider = bars[0]; a.ai2slider = bars[1]; a.ai3slider = bars[2]; a.playerSlider = playerBar; a.notificationLabel = notification;
        });
        Camera intro = Build.Add<Camera>("IntroCamera", root);
        List<Transform> spawns = new List<Transform>();
        // Enumerating a Transform yields its direct children, so spawns holds the level's Spawn1
        // to Spawn4.
        foreach (Transform t in level.transform.Find("AISpawns")) spawns.Add(t);
        GameObject introGo = Build.Go("ArenaIntro", root);
        ArenaHandler handler = Build.Add<ArenaHandler>(introGo, h =>
        {
            // aiCar is left as an empty array, and the three board labels are created inline on
            // the HUD.
            h.aiCar = new GameObject[0]; h.aiSpawn = spawns.ToArray(); h.introCamera = intro; h.controllerHUD = controls;
            h.AIBoardLabels = new[] { Build.Label("AI1", hud, "Opponent 1"), Build.Label("AI2", hud, "Opponent 2"), Build.Label("AI3", hud, "Opponent 3") };
        });
        Build.Button("SkipIntro", hud, handler.SkipIntro);
    }

    // VehicleList: 3 cars, 2 big cars, 2 tanks, 1 mech for the player; AI cars, big AI, AI tank, bosses, effects.
    static void VehicleListPrefabs(VehicleList v)
    {
        v.prefsPrefix = "CC_";
        // Player car levels 1 to 3 give top speeds of 25, 30 and 35; the big cars use levels 2 and
        // 3 and 1500 damage.
        v.playerCars = new[] { PlayerCar("Car1", 1, false), PlayerCar("Car2", 2, false), PlayerCar("Car3", 3, false) };
        v.multiplayerCars = new[] { Opponent("OpponentCar1"), Opponent("OpponentCar2") };
        v.bigPlayerCars = new[] { PlayerCar("BigCar1", 2, true), PlayerCar("BigCar2", 3, true) };
        v.playerTanks = new[] { PlayerTank("Tank1"), PlayerTank("Tank2") };
        v.playerMech = PlayerMech("Mech");
        // AI car prefabs get 4 to 6 detachable parts and the boss gets 8; all of them carry the
        // billboard health bar.
        v.aiCars = new[] { AiCar("AI_Car1", null, 4, true), AiCar("AI_Car2", null, 4, true), AiCar("AI_Car3", null, 5, true), AiCar("AI_Car4", null, 5, true), AiCar("AI_Car5", null, 6, true) };
        v.bigAiCars = new[] { AiCar("AI_BigCar1", null, 6, true), AiCar("AI_BigCar2", null, 6, true), AiCar("AI_BigCar3", null, 6, true) };
        v.specialEnemies = new[] { AiCar("AI_Boss", null, 8, true) };
        v.aiTankEnemy = AiTank("AI_Tank");
        v.playerExplosion = Effect("Explosion", 3);
        // The fire burns on the wreck (parented to it), so it has no AutoDestroy, which would take its root along.
        v.playerFire = Build.Add<ParticleSystem>(Build.Prefab("Fire")).gameObject;
    }

    // A player vehicle: body, detachable parts, camera targets, damage and the player's handler.
    static GameObject PlayerCar(string name, int level, bool big)
    {
        // Player cars get all 12 parts, and big cars take 1500 damage instead of 1000.
        GameObject car = Vehicle(name, "Player", 12, big ? 1500 : 1000);
        DamageManager dm = car.GetComponent<DamageManager>();
        dm.useDeform = true;
        // Replaces the 25 that Vehicle sets: level 1 gives 25, level 2 gives 30 and level 3 gives
        // 35.
        car.GetComponent<VehicleController>().maxSpeedForward = 20 + level * 5;
        Build.Add<VehicleStandardInput>(car);
        GameObject wing = Build.Go("RearWing", car);
        Build.Go("WingSport", wing); Build.Go("WingRace", wing);
        // RearWing holds the two wing variants as children, plus a TuningPart priced at 500.
        Build.Add<TuningPart>(wing, t => { t.isBig = big; t.isPlayer = true; t.partChangePrice = 500; });
        Build.Add<PlayerHandler>(car);
        return car;
    }

    static GameObject PlayerTank(string name)
    {
        GameObject tank = Vehicle(name, "Player", 4, 2000);
        // The turret chain: the tagged Turret holds Gun, and Gun holds Launcher 3 units forward,
        // which TankShellFire on the tank fires from.
        GameObject turret = Build.Go("Turret", tank); turret.tag = "Turret";
        GameObject gun = Build.Go("Gun", turret);
        Transform launcher = At(Build.Go("Launcher", gun), 0, 0, 3).transform;
        Turret_CS tcs = Build.Add<Turret_CS>(turret, t => t.gun = gun.transform);
        TankShellFire tsf = Build.Add<TankShellFire>(tank, f => Shooter(f, launcher));
        // The aim point sits 100 units ahead of the tank.
        TankTurret tt = Build.Add<TankTurret>(tank, t => { t.turret = turret; t.barrel = gun; t.target = At(Build.Go("AimPoint", tank), 0, 0, 100).transform; });
        // TankUpgrades and PlayerHandler share the same Turret_CS and TankShellFire instances.
        Build.Add<TankUpgrades>(tank, u => { u.turret = tcs; u.tsf = tsf; });
        Build.Add<TankTracks>(Mesh(Build.Go("Tracks", tank)).gameObject, t => t.vc = tank.GetComponent<VehicleController>());
        Build.Add<PlayerHandler>(tank, p => { p.tankTurret = tt; p.tsf = tsf; });
        return tank;
    }

    static GameObject PlayerMech(string name)
    {
        // Like the tank, but with 2 parts, an untagged turret, a launcher 2 units forward, and
        // RobotController in place of the tank turret and tracks.
        GameObject mech = Vehicle(name, "Player", 2, 3000);
        GameObject turret = Build.Go("Turret", mech);
        GameObject gun = Build.Go("Gun", turret);
        Transform launcher = At(Build.Go("Launcher", gun), 0, 0, 2).transform;
        Turret_CS tcs = Build.Add<Turret_CS>(turret, t => t.gun = gun.transform);
        TankShellFire tsf = Build.Add<TankShellFire>(mech, f => Shooter(f, launcher));
        Build.Add<RobotController>(mech, r => { r.tsf = tsf; r.turret = tcs; });
        Build.Add<PlayerHandler>(mech, p => p.tsf = tsf);
        return mech;
    }

    // Shared vehicle: Rigidbody, EVP controller and damage, DamageManager with detachable parts.
    static GameObject Vehicle(string name, string tag, int parts, int maxDamage, GameObject parent = null)
    {
        // With no parent the vehicle comes from Build.Prefab; with a parent it is a plain child
        // object, which is what the three-opponent arena uses.
        GameObject car = parent == null ? Build.Prefab(name) : Build.Go(name, parent);
        car.tag = tag;
        // Every vehicle gets a mass of 1200, whatever its maxDamage.
        Build.Add<Rigidbody>(car, r => r.mass = 1200);
       
        GameObject body = Build.Go("Body", car);
        // Only player vehicles get the Chasis, CamTargetCOM and FPView tags, on the body, the
        // centre of mass and the first-person view.
        if (tag == "Player") body.tag = "Chasis";
        MeshFilter mesh = Build.Add<MeshFilter>(body);
        // The body uses a car-paint shader, while the parts use Standard.
        Mesh(body, "3DAutosports/Car Paint");
        Transform com = Build.Go("COM", car).transform;
        if (tag == "Player")
        {
            com.gameObject.tag = "CamTargetCOM";
            Build.Go("FPView", car).tag = "FPView";
        }
        // Centre of mass, a top speed of 25 and a drive force of 3000 are shared defaults;
        // PlayerCar raises the speed afterwards.
        Build.Add<VehicleController>(car, c => { c.centerOfMass = com; c.maxSpeedForward = 25; c.maxDriveForce = 3000; });
        Build.Add<VehicleDamage>(car, d => { d.meshes = new[] { mesh }; d.minVelocity = 5; });
        List<GameObject> partList = new List<GameObject>();
        string[] partNames = { "Hood", "DoorLeft", "DoorRight", "Bumper", "Trunk", "Roof", "WingLeft", "WingRight", "MirrorLeft", "MirrorRight", "Spoiler", "Exhaust" };
        // Parts take the first names of partNames in order, so parts ranges from 0 to 12: 2 gives
        // Hood and DoorLeft, and 4 adds DoorRight and Bumper.
        for (int i = 0; i < parts; i++)
        {
            GameObject part = Build.Go(partNames[i], car);
            Mesh(part);
            Build.Add<DetachablePart>(part, d => { d.looseForce = 10; d.breakForce = 20; });
            partList.Add(part);
        }
        Build.Add<DamageManager>(car, d =>
        {
            // isAI is true for every tag except Player, including Opponent and the Untagged AI
            // tank.
            d.isAI = tag != "Player"; d.parts = partList.ToArray(); d.maxDamage = maxDamage;
            d.smokeParticle = Particle("Smoke", car); d.impactParticle = Particle("Impact", car);
            d.fireParticle = Particle("Fire", car); d.explodeParticle = Particle("Explode", car);
        });
        return car;
    }

    // An AI opponent: a prefab (parent null) with the endless arena's health bar facing the camera, or a
    // car placed in the three-opponent arena, whose sliders are ArenaManager's.
    static GameObject AiCar(string name, GameObject parent, int parts, bool healthBar)
    {
        // AI cars take 300 damage and are tagged OtherPlayerCar.
        GameObject car = Vehicle(name, "OtherPlayerCar", parts, 300, parent);
        Build.Add<SAICSmartAICar>(car);
        Build.Add<VehicleBotInput>(car);
        if (healthBar)
        {
            GameObject bar = Build.Go("HealthBar", car);
            Slider slider = Build.Slider("Slider", bar);
            Build.Add<HealthBar_AI>(bar, h => h.aislider = slider);
            Build.Add<Billboard>(bar);
        }
        // Every AI car carries a name tag showing its object name.
        Build.Add<AINameTag>(Build.Label("NameTag", car, name).gameObject);
        return car;
    }

    static GameObject AiTank(string name)
    {
        // The AI tank is Untagged, with 2 parts and 3000 damage; unlike the player tank, its
        // TankShellFire sits on the turret.
        GameObject tank = Vehicle(name, "Untagged", 2, 3000);
        Build.Add<SAICSmartAICar>(tank);
        GameObject turret = Build.Go("Turret", tank);
        GameObject gun = Build.Go("Gun", turret);
        Transform launcher = At(Build.Go("Launcher", gun), 0, 0, 3).transform;
        Build.Add<TankShellFire>(turret, f => Shooter(f, launcher));
        Build.Add<Turret_CS>(turret, t => t.gun = gun.transform);
        // These tracks get the AI controller, where the player tank's get its VehicleController.
        Build.Add<TankTracks>(Mesh(Build.Go("Tracks", tank)).gameObject, t => t.ai = tank.GetComponent<SAICSmartAICar>());
        return tank;
    }

    static GameObject Opponent(string name)
    {
        // Multiplayer opponents are tagged Opponent, with 4 parts and 300 damage.
        GameObject car = Vehicle(name, "Opponent", 4, 300);
        Build.Add<s_Waypoints_MP>(car);
        return car;
    }

    static void Shooter(TankShellFire f, Transform launcher)
    {
        // The muzzle smoke and its shot sound hang under the launcher, and Shell is called once
        // for each shooter.
        GameObject smoke = Build.Go("MuzzleSmoke", launcher.gameObject);
        Build.Add<ParticleSystem>(smoke);
        Build.Add<AudioSource>(smoke, a => a.clip = Clip("Shot", 0.5f));
        f.smokeEffect = smoke; f.Launcher = launcher; f.Projectile = Shell(); f.shellForce = 10000;
    }

    static GameObject Shell()
    {
        GameObject shell = Build.Prefab("TankShell");
        Build.Add<Rigidbody>(shell, r => r.mass = 10);
        Build.Add<SphereCollider>(shell); Build.Add<TrailRenderer>(shell); Build.Add<LineRenderer>(shell);
        // The impact effect starts inactive under the shell and is handed to TankShell.
        GameObject impact = Build.Go("Impact", shell, false);
        Build.Add<ParticleSystem>(impact);
        Build.Add<TankShell>(shell, s => s.impactParticle = impact);
        return shell;
    }

    // A traffic car: brake and signal lights, wheels, its centre of mass.
    static void TrafficCar(string name, GameObject parent, float z)
    {
        GameObject car = At(Build.Go(name, parent), 3, 0, z);
        // NameToLayer looks up the layer named TrafficCar.
        car.layer = LayerMask.NameToLayer("TrafficCar");
        Build.Add<Rigidbody>(car);
        Transform com = Build.Go("CoM", car).transform;
        // Two brake lights and two signal lights, all disabled; only the brake lights get a trail.
        foreach (string light in new[] { "Brake Light", "Brake Light", "Signal Light", "Signal Light" })
        {
            Light l = Build.Add<Light>(light, car, x => x.enabled = false);
            if (light == "Brake Light") Build.Add<TrailRenderer>(l.gameObject);
        }
        // Four wheel colliders; the controller receives the CoM transform.
        for (int i = 1; i <= 4; i++) Build.Add<WheelCollider>("Wheel" + i, car);
        Build.Add<TrafficCarController>(car, t => t.CoM = com);
    }

    static GameObject PickUp(string name, GameObject parent, PowerUp.Effect type, int coinValue)
    {
        GameObject p = Build.Go(name, parent);
        Mesh(p);
        Build.Add<SphereCollider>(p);
        Build.Label("Label", p, name);  // so that `show` tells where the power-up stands now
        // Only Repair power-ups give health, and coinValue is 0 except for the survival coins.
        Build.Add<PowerUp>(p, x => { x.effect = type; x.coinValue = coinValue; x.giveHealth = type == PowerUp.Effect.Repair; });
        return p;
    }

    static GameObject PickUpPrefab(string name, PowerUp.Effect type)
    {
        GameObject p = Build.Prefab(name);
        Mesh(p);
        Build.Add<SphereCollider>(p);
        // The med kit always gives health and keeps the default coinValue.
        Build.Add<PowerUp>(p, x => { x.effect = type; x.giveHealth = true; });
        return p;
    }

    static GameObject Effect(string name, float seconds)
    {
        GameObject e = Build.Prefab(name);
        Build.Add<ParticleSystem>(e);
        // The effect removes itself after the given seconds: 2 for the detonation and 3 for the
        // player explosion.
        Build.Add<AutoDestroy>(e, a => a.destroyTime = seconds);
        return e;
    }

    static GameObject Particle(string name, GameObject parent)
    {
        return Build.Add<ParticleSystem>(name, parent).gameObject;
    }

    // A hidden notice; the scripts read its Text with GetComponentInChildren<Text>() while it is hidden.
    static GameObject Note(string name, GameObject parent)
    {
        GameObject g = Build.Label(name, parent).gameObject;
        g.SetActive(false);
        return g;
    }

    static Button RewardButton(string name, GameObject parent, string text, Action<CashStartButtonGameplay> set)
    {
        Button b = Build.Button(name, parent);
        Build.Label("Text", b.gameObject, text);
        // The caller's setter picks the reward: bonusMoney, refillHealth or noThanks.
        Build.Add(b.gameObject, set);
        return b;
    }

    static MeshRenderer Mesh(GameObject go, string shader = "Standard")
    {
        // Each call makes a new material named after the object, so no two objects share one.
        return Build.Add<MeshRenderer>(go, m => m.sharedMaterials = new[] { new Material(Shader.Find(shader)) { name = go.name } });
    }

    static AudioSource Sound(string name, GameObject parent, float seconds)
    {
        // The clip carries the object's name; for example, the semaphore's Warm and Go, or
        // SoundWin at 2 seconds.
        return Build.Add<AudioSource>(name, parent, a => a.clip = Clip(name, seconds));
    }

    static AudioClip Clip(string name, float seconds) { return new AudioClip(name, seconds); }

    static GameObject At(GameObject go, float x, float y, float z)
    {
        // The position is local to the parent, and returning go lets calls nest, as in
        // Mesh(At(...)).
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static List<GameMission> Missions()
    {
        // Two DestroyOpponents missions, needing 3 and 10 opponents.
        return new List<GameMission>
        {
            new GameMission { missionId = "m0", name = "Crusher", desc = "Destroy 3 opponents", missionType = GameMission.Type.DestroyOpponents, opponentNum = 3 },
            new GameMission { missionId = "m1", name = "Wrecker", desc = "Destroy 10 opponents", missionType = GameMission.Type.DestroyOpponents, opponentNum = 10 },
        };
    }
}
