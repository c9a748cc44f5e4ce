/*
 * Drives gameplay rounds with text commands passed to Run (click, touch, hit, wait, key) and then
 * checks the scene, the HUD texts and the saved PlayerPrefs. Anything the round reads at start,
 * such as the opponent keys that Opponents writes or CarIndex and testDrive, must be saved before
 * Round. Round writes the mode and level keys, loads the scene, steps once and, unless play is
 * false, clicks the Loading screen's Play. Player, Aem and Ai read live singletons and tags, so
 * they always refer to the latest round. Drawn repeats a seeded random draw to show that a spot
 * can be chosen, and Wreck ends a round by crashing the player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The gameplay jobs G1-G10 and the rules they rest on, each through a round that the example builds, driven by typed commands.
public class GameTests : SceneTest
{
    // A round as the menu's launch leaves it: mode, level and vehicle saved, the scene loaded, Play pressed.
    static void Round(string scene, ModeManager.ModeType mode = ModeManager.ModeType.ArenaEndless, string level = "Level 1", bool play = true)
    {
        // The keys are written before LoadScene so that the scene starts with this mode and level.
        // Both level keys get the same name, as the launch buttons in M12 also leave them.
        PlayerPrefs.SetInt(P("activeGameMode"), (int)mode);
        PlayerPrefs.SetString(P("SelectedLevelGameObjectName"), level);
        PlayerPrefs.SetString(P("SceneIndex"), level);
        Engine.LoadScene(scene);
        // One Step lets the new scene run its start-up before Play is clicked. Any answer to the
        // click that does not start with "clicked", such as one ending in "is inactive", fails the
        // test at this point.
        Engine.Step();
        if (play)
            Assert.StartsWith("clicked", Run("click " + scene + "/Loading/Play"));
    }

    /// <summary>
    /// The keys are built from the kind. For example, Opponents("Car", 2, 2) sets _maxOpponentsCar
    /// to 2 and _spawnDelayCar to 2. It must run before Round for the spawn settings to apply to
    /// that round.
    /// </summary>
    static void Opponents(string kind, int count, int delay)
    {
        PlayerPrefs.SetInt(P("_maxOpponents" + kind), count);
        PlayerPrefs.SetInt(P("_spawnDelay" + kind), delay);
    }

    static GameObject Player { get { return GameManager.I.playerObject; } }
    static string PathOf(GameObject g) { return Host.PathOf(g.transform); }
    static ArenaEndlessManager Aem { get { return ArenaEndlessManager.Instance; } }
    static GameObject[] Ai() { return GameObject.FindGameObjectsWithTag("OtherPlayerCar"); }
    /// <summary>
    /// Reads the saved wallet, so it shows only cash that a round has banked, not the running
    /// roundScore.
    /// </summary>
    static int Coins() { return PlayerPrefs.GetInt(P("PlayerCoins")); }

    // Draws again (seeded, at most 30 times) until the check holds.
    static bool Drawn(System.Action draw, System.Func<bool> check)
    {
        // Reseeding with 1 makes the draws come out the same on every run, so the result does not
        // change between runs. A false result means the wanted outcome did not appear in 30 draws.
        Random.InitState(1);
        for (int i = 0; i < 30; i++) { draw(); if (check()) return true; }
        return false;
    }

    static void Wreck()
    {
        GameObject wall = GameObject.Find("Wall");
        // Hits of 40 against the Wall repeat, up to 60 of them, while the round lasts. The refill
        // popup is declined each time it opens, because it stops time (G6 sees timeScale 0) and
        // damage would stop adding up.
        for (int i = 0; i < 60 && GameManager.I.inGame; i++)
        {
            Run("hit " + PathOf(Player) + " " + PathOf(wall) + " 40");
            if (MenuHandlerGameplay.Instance.refillPopup.activeSelf) Run("click " + PathOf(MenuHandlerGameplay.Instance.refillPopup) + "/NoThanks");
        }
        // The 4 s wait lets the end of the round bank its cash and save bests before the caller
        // asserts.
        Run("wait 4");
    }

    [Fact]
    public void G1_RoundStart_SpawnsChosenVehicleAndStartsOnPlay()
    {
        // Index 1 picks the second vehicle in the list, so here it is Car2. The later TankMode
        // round uses the same index and gets Tank2, which shows that the mode chooses the list.
        PlayerPrefs.SetInt(P("CarIndex"), 1);
        Round("Arena1", play: false);
        Assert.Equal("Car2", Player.name.Replace("(Clone)", ""));
        Assert.Same(Player.transform.Find("COM"), GameManager.I.vcc.target);
        // After Play and a 5 s wait, the timer reads between 4 and 6, so it counts from Play
        // rather than from the scene load.
        Run("click Arena1/Loading/Play", "wait 5");
        Assert.True(GameManager.I.inGame && !GameManager.I.brakeOnStart);
        Assert.InRange(TimeManager.I.timer, 4f, 6f);

        Round("Arena2", ModeManager.ModeType.TankMode);
        Assert.Equal("Tank2", Player.name.Replace("(Clone)", ""));
    }

    [Fact]
    public void G2_ArenaEndless_KillsPayAndWreckEndsRound()
    {
        // Two AI cars with a 2 s delay. The 12 s wait gives at least one of them time to spawn
        // before it is crushed.
        Opponents("Car", 2, 2);
        Round("Arena1");
        Run("wait 12");
        Crush(Ai().First());
        Run("wait 4");
        Assert.Equal(1, Aem.deadOpponentCount);
        Assert.True(Aem.roundScore > 100);
        Assert.Equal(310, TimeManager.I.timeToComplete);
        Assert.Equal("Cash Earned: $" + Aem.roundScore, TextAt("Arena1/HUD/CashLabel"));
        // Wrecking ends the round but leaves the player object in place. The round's cash is then
        // banked once as coins and saved as the endless best.
        Wreck();
        Assert.False(Player == null);
        Assert.Equal(Aem.roundScore, Coins());
        Assert.Equal(Coins(), PlayerPrefs.GetInt(P("BestRoundCashEndless")));
        // The NEW HIGH SCORE alert appears only after a further 2 s on the game-over screen.
        Run("wait 2");
        Assert.Equal("NEW HIGH SCORE!", TextAt("Arena1/GameOver/Steps/HighScoreAlert"));
    }

    [Fact]
    public void BigVehicle_SpawnsBigOpponentsFromIndexZero()
    {
        // Big car 0 among three big AI cars: the spawn window starts at -2, clamped to 0; the seed
        // draws a negative index first, so without the clamp spawns fail and opponents are missing.
        Opponents("Car", 3, 2);
        Random.InitState(1);
        Round("Arena1", ModeManager.ModeType.BigVehicleMode);
        Run("wait 15.5");
        Assert.StartsWith("BigCar1", Player.name);
        // Exactly three opponents spawn, and every one of them is a big AI car.
        Assert.Equal(3, Ai().Length);
        Assert.All(Ai(), a => Assert.StartsWith("AI_BigCar", a.name));
    }

    [Fact]
    public void Payout_PerMode_AndNoneOnTestDrive()
    {
        Opponents("Survival", 1, 2);
        Round("Arena2", ModeManager.ModeType.ArenaSurvival);
        // In survival a 100 coin is picked up and one AI car is hit. The hit raises roundScore,
        // yet after the wreck the wallet holds only the 100 from the coin.
        Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find("Coin100")), "wait 12");
        Run("hit " + PathOf(Player) + " " + PathOf(Ai().First()) + " 30");
        Assert.Equal(100, Aem.coinCashCollected);
        Assert.True(Aem.roundScore > 0);
        Wreck();
        Assert.Equal(100, Coins());

        // With testDrive set, a kill still scores, but the HUD shows TEST DRIVE and the wallet
        // stays at the earlier 100.
        PlayerPrefs.SetInt(P("testDrive"), 1);
        Opponents("Car", 1, 2);
        Round("Arena1");
        Run("wait 12");
        Crush(Ai().First());
        Assert.Equal("TEST DRIVE", TextAt("Arena1/HUD/CashLabel"));
        Assert.True(Aem.roundScore > 0);
        Wreck();
        Assert.Equal(100, Coins());
    }

    [Fact]
    public void G3_Survival_CoinsAndTimeLimitEndTheRound()
    {
        Round("Arena2", ModeManager.ModeType.ArenaSurvival);
        // One Coin50 pickup counts as "1" on the label and as $50 of cash.
        Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find("Coin50")), "wait 0.5");
        Assert.Equal("Coins collected: 1", TextAt("Arena2/HUD/OpponentsLabel"));
        Assert.Equal("Cash Earned: $50", TextAt("Arena2/HUD/CashLabel"));
        // The round has run 299.5 s since Play (0.5 + 299) and is still on. By 302.5 s it has
        // ended, so the time limit lies in between. Running out of time is saved as a loss for
        // level 1.
        Run("wait 299");
        Assert.True(GameManager.I.inGame);
        Run("wait 3");
        Assert.False(GameManager.I.inGame);
        Assert.Equal(50, Coins());
        Assert.Equal(1, PlayerPrefs.GetInt(P("_level_1_timesLost")));
        // Rounds are loaded without Play until a coin is placed at Spot6, which shows that the
        // last coin spot can be drawn.
        Assert.True(Drawn(() => Round("Arena2", ModeManager.ModeType.ArenaSurvival, play: false), () => Engine.Find("Arena2/CoinSpots/Spot6").transform.childCount > 0));
    }

    [Fact]
    public void G4_PowerUps_GiveTheirEffects()
    {
        Round("Arena1");
        string label = "Arena1/HUD/PowerUpLabel";
        Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find("Boost")));
        Assert.Equal("Booooooost!!...", TextAt(label));
        // Boost both sets the label and pushes the player, giving a speed above 1.
        Assert.True(Player.GetComponent<Rigidbody>().velocity.magnitude > 1);
        Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find("Strength")));
        Assert.Equal("Invincible...", TextAt(label));
        // The Explosion label appears only after a delay, hence the 1.1 s wait.
        Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find("Explosion")), "wait 1.1");
        Assert.Equal("BOOOM!!!", TextAt(label));
        // A used Repair pickup hides and comes back within 6 s.
        GameObject repair = GameObject.Find("Repair");
        Run("touch " + PathOf(Player) + " " + PathOf(repair));
        Assert.Equal("Repairing...", TextAt(label));
        Assert.False(repair.activeSelf);
        Run("wait 6");
        Assert.True(repair.activeSelf);
        // The last spot is drawn too, at a respawn and at the round's start.
        Assert.True(Drawn(() => Run("touch " + PathOf(Player) + " " + PathOf(repair), "wait 5.1"), () => repair.transform.parent.name == "Spot5"));
        // Seeded reloads without Play until a power-up lands at Spot5.
        Assert.True(Drawn(() => Round("Arena1", play: false), () => Engine.Find("Arena1/PowerUpSpots/Spot5").transform.childCount > 0));
    }

    [Fact]
    public void G5_TankHunt_ShellHitPaysByDistance()
    {
        Opponents("Tank", 1, 2);
        Round("Arena2", ModeManager.ModeType.TankMode);
        Run("wait 9");
        GameObject ai = Ai().First();
        // The player's turret locks onto the single AI tank.
        Assert.Same(ai.transform, Player.GetComponentInChildren<Turret_CS>().target);
        Run("click Arena2/HUD/Controls/Shoot");
        GameObject shell = GameObject.Find("TankShell(Clone)");
        Assert.NotNull(shell);
        Run("hit " + PathOf(shell) + " " + PathOf(ai) + " 50", "wait 1");
        Assert.Equal(1, GameManager.I.tankHits);
        float d = Vector3.Distance(Player.transform.position, ai.transform.position);
        // The pay is the distance rounded up, then divided by 16 in whole numbers. For example,
        // 40.2 m gives 41 / 16 = 2.
        Assert.Equal(Mathf.CeilToInt(d) / 16, Aem.roundScore);
        Assert.EndsWith("m hit!", TextAt("Arena2/HUD/RepairLabel"));
    }

    [Fact]
    public void Mech_FiresThroughItsRobot()
    {
        Round("Arena2", ModeManager.ModeType.MechMode);
        Run("click Arena2/HUD/Controls/Shoot");
        // The first Shoot fires. With RobotController disabled, the second Shoot 1.1 s later adds
        // no shell, so exactly one TankShell exists.
        Player.GetComponent<RobotController>().enabled = false;
        Run("wait 1.1", "click Arena2/HUD/Controls/Shoot");
        Assert.Single(Object.FindObjectsOfType<TankShell>());
    }

    [Fact]
    public void TankRun_AiTankTargetsThePlayer()
    {
        // TankRun takes its opponent count from the Survival keys, and the AI tank's turret aims
        // at the player.
        Opponents("Survival", 1, 2);
        Round("Arena2", ModeManager.ModeType.TankRunMode);
        Run("wait 14");
        Assert.NotNull(GameObject.Find("AI_Tank(Clone)"));
        Assert.Same(Player.transform, GameObject.Find("AI_Tank(Clone)").GetComponentInChildren<Turret_CS>().target);
    }

    [Fact]
    public void G6_RewardedAds_DoubleCashAndRefill()
    {
        Opponents("Car", 1, 2);
        int plain = 0;
        // Two rounds with the same collision. The first uses "wait 0" as a no-op and records the
        // plain score. The second clicks BonusMoney first, and its score must be exactly double.
        foreach (string bonus in new[] { "wait 0", "click Arena1/HUD/BonusMoney" })
        {
            Round("Arena1");
            Run(bonus, "wait 11");
            Engine.Collide(Player, Ai().First(), 30);
            if (plain == 0) plain = Aem.roundScore;
        }
        Assert.Equal("YOU WILL NOW EARN DOUBLE CASH IN THIS BATTLE", TextAt("Arena1/HUD/BonusMoney/Text"));
        Assert.Equal(2 * plain, Aem.roundScore);
        // Wall hits repeat, up to 40 of them, until the refill popup opens. It freezes time.
        // RefillHealth clears damage, closes the popup and restores timeScale 1.
        for (int i = 0; i < 40 && !MenuHandlerGameplay.Instance.refillPopup.activeSelf; i++)
            Run("hit " + PathOf(Player) + " " + PathOf(GameObject.Find("Wall")) + " 40");
        Assert.True(MenuHandlerGameplay.Instance.refillPopup.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Run("click Arena1/RefillPopup/RefillHealth");
        Assert.Equal(0, Aem.player.currentDamage);
        Assert.False(MenuHandlerGameplay.Instance.refillPopup.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SkippedVideo_GivesNothing()
    {
        Round("Arena1");
        // The result is set before the click, so this ad comes back skipped. The reward factor
        // stays 1 and the button stays clickable for another try.
        Advertisement.NextResult = ShowResult.Skipped;
        Run("click Arena1/HUD/BonusMoney");
        Assert.Equal(1, Aem.rewardFactorIncrease);
        Assert.True(Engine.Find("Arena1/HUD/BonusMoney").GetComponent<Button>().interactable);
    }

    [Fact]
    public void G7_ThreeOpponentArena_WinWhenAllThreeDead()
    {
        Round("GameSceneSP_Arena");
        // Driving stays disabled during the start countdown and is enabled within 6 s.
        Assert.False(Player.GetComponent<EVP.VehicleController>().enabled);
        Run("wait 6");
        Assert.True(Player.GetComponent<EVP.VehicleController>().enabled);
        foreach (string ai in new[] { "AI1", "AI2", "AI3" })
            Crush(Engine.Find("GameSceneSP_Arena/Opponents/" + ai));
        Run("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt(P("_timesWonArena")));
        Assert.True(Engine.Find("GameSceneSP_Arena/GameWin").activeSelf);
    }

    [Fact]
    public void ThreeOpponentArena_FailPastTenLostParts()
    {
        Round("GameSceneSP_Arena");
        Run("wait 6");
        GameObject[] parts = Player.GetComponent<DamageManager>().parts;
        // Ten detached parts still leave the round running. The eleventh ends it with the
        // game-over screen, so the limit is more than ten.
        foreach (GameObject part in parts.Take(10))
            Run("hit " + PathOf(part) + " GameSceneSP_Arena/Wall 40");
        Assert.Equal(10, Player.GetComponent<DamageManager>().detachedParts);
        Assert.True(GameManager.I.inGame);
        Run("hit " + PathOf(parts[10]) + " GameSceneSP_Arena/Wall 40", "wait 4");
        Assert.True(Engine.Find("GameSceneSP_Arena/GameOver").activeSelf);
    }

    [Fact]
    public void G8_CoinLevel_WinPaysStarsAndUnlocksOnce()
    {
        // A coin touched after the win (here at the parking spot) neither ends nor pays the round again.
        Round("GameScene");
        Run("wait 4");
        // The first round is won at the parking spot, and the coins that follow pay nothing more.
        // The wallet's 3 equals the three stars from the win.
        Engine.Trigger(Player, GameManager.I.parkingSpot.gameObject);
        foreach (string coin in new[] { "Coin25", "Coin50", "Coin100" })
            Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find(coin)));
        Run("wait 2");
        Assert.Equal(3, Coins());
        // Two more wins with all three coins. The wallet, stars and unlockedLevelCount stay as
        // they were, so stars that were already earned pay nothing again.
        for (int round = 0; round < 2; round++)
        {
            Round("GameScene");
            Run("wait 4");
            foreach (string coin in new[] { "Coin25", "Coin50", "Coin100" })
                Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find(coin)));
            Assert.Equal("3 / 3", TextAt("GameScene/HUD/CoinsPanel/Coins"));
            Run("wait 2");
            Assert.True(Engine.Find("GameScene/GameWin").activeSelf);
            Assert.Equal(3, Coins());
            Assert.Equal(1, PlayerPrefs.GetInt(P("unlockedLevelCount")));
            Assert.Equal(3, PlayerPrefs.GetInt(P("Level 1_currentLevelStars")));
        }
        // Each win came after at least 4 s of driving, so the saved best time is above 3.
        Assert.True(PlayerPrefs.GetFloat(P("_level_1_bestTime")) > 3);
        // A race has no coin or ring goal: its coins and rings don't end it.
        Round("GameSceneSP_Race");
        Run("wait 4");
        foreach (string pickup in new[] { "Coin25", "Coin50", "Coin100", "RingBig", "RingSmall" })
            Run("touch " + PathOf(Player) + " " + PathOf(GameObject.Find(pickup)));
        Assert.True(GameManager.I.inGame);
    }

    [Fact]
    public void Checkpoints_RespawnAtLastPassed()
    {
        Round("GameSceneSP_Race");
        Run("wait 4");
        // With no checkpoint passed, Respawn returns the car to z 0.
        Player.transform.position = new Vector3(0, 0, 30);
        Run("click GameSceneSP_Race/HUD/Respawn");
        Assert.Equal(0f, Player.transform.position.z, 1);
        // CP2 is touched before CP1, and CP1 becomes the spawn point, so the last checkpoint
        // touched counts, not the furthest. Its respawn lands at z 50, checked to one decimal
        // place.
        Run("touch " + PathOf(Player) + " GameSceneSP_Race/Levels/Level 1/Checkpoints/CP2", "touch " + PathOf(Player) + " GameSceneSP_Race/Levels/Level 1/Checkpoints/CP1");
        Assert.Same(Engine.Find("GameSceneSP_Race/Levels/Level 1/Checkpoints/CP1").transform, GameManager.I.lastCheckpointSpawnPoint);
        Player.transform.position = new Vector3(0, 0, 80);
        Run("click GameSceneSP_Race/HUD/Respawn");
        Assert.Equal(50f, Player.transform.position.z, 1);
    }

    [Fact]
    public void SpeedParking_StarsFromTimeLeft()
    {
        Round("GameSceneSP_Speed");
        Run("wait 27");
        Engine.Trigger(Player, GameManager.I.parkingSpot.gameObject);
        Run("wait 2");
        // Parking after 27 s earns 1 star, and parking after 5 s earns 3. The wallet then holds 1
        // + 2, because the second win pays only the 2 new stars.
        Assert.Equal(1, GameManager.I.newStarsForThisLevel);
        Assert.StartsWith("Time played: 00:2", TextAt("GameSceneSP_Speed/GameWin/RaceInfo"));
        Round("GameSceneSP_Speed");
        Run("wait 5");
        Engine.Trigger(Player, GameManager.I.parkingSpot.gameObject);
        Assert.Equal(3, GameManager.I.newStarsForThisLevel);
        Assert.Equal(1 + 2, Coins());
    }

    [Fact]
    public void CrashMode_CombosPayBestCombo()
    {
        // A lone hit three seconds before the combo is not part of it.
        Round("GameSceneSP_Crash");
        Run("wait 4");
        ComboManager combo = SimulatorManager.I.GetComponent<ComboManager>();
        GameObject[] parts = Player.GetComponent<DamageManager>().parts;
        Run("hit " + PathOf(parts[3]) + " GameSceneSP_Crash/Wall 60", "wait 3");
        // The damage from a single hit of 60, used as the unit for the combo below.
        float lone = combo.lastComboDamage;
        // Three quick hits form one combo worth 3 × lone. After 3 s, Escape ends the round, and
        // the best combo is banked as coins and saved as the best combo score.
        foreach (GameObject part in parts.Take(3))
            Run("hit " + PathOf(part) + " GameSceneSP_Crash/Wall 60");
        Assert.True(combo.isCrashing);
        Run("wait 3", "key Escape", "wait 2");
        float best = combo.comboDamages.Max();
        Assert.Equal(3 * lone, best);
        Assert.Equal((int)best, Coins());
        Assert.Equal((int)best, PlayerPrefs.GetInt(P("_bestComboScore")));
    }

    [Fact]
    public void G9_RoundMenu_PauseSoundEscapeNextLevel()
    {
        Round("GameScene");
        // Toggling Sound from the pause menu saves PlayerVolume 0 while time stays frozen. Resume
        // brings timeScale back to 1.
        Run("click GameScene/HUD/Pause", "click GameScene/Options/Sound");
        Assert.True(Time.timeScale < 0.001f);
        Assert.Equal(0, PlayerPrefs.GetInt(P("PlayerVolume")));
        Run("click GameScene/Options/Resume");
        Assert.Equal(1, Time.timeScale);
        // Leaving the round with Escape, and a second Escape 0.5 s later, is saved as a loss for
        // level 1.
        Run("key Escape", "wait 0.5", "key Escape", "wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt(P("_level_1_timesLost")));
        Round("GameScene");
        // Touching the ParkingSpot wins the round, and NextLevel saves Level 2 as the scene index.
        Run("touch " + PathOf(Player) + " GameScene/Levels/Level 1/ParkingSpot", "click GameScene/GameWin/NextLevel", "wait 1.5");
        Assert.Equal("Level 2", PlayerPrefs.GetString(P("SceneIndex")));
        Run("click GameScene/HUD/Pause", "click GameScene/Options/MainMenu", "wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void Paint_SavedBodyColourReadsTheSameUnderACommaDecimalCulture()
    {
        InCulture("de-DE", () =>
        {
            // Under de-DE the decimal mark is a comma. The saved colour still uses commas between
            // its parts and dots inside them, and it must read as (1, 0.5, 0).
            PlayerPrefs.SetString(P("current_color_carIndex_0"), "1,0.5,0");
            Round("Arena1");
            Assert.Equal(new Color(1, 0.5f, 0), Player.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].color);
        });
    }

    [Fact]
    public void Round_RestartFromThePauseMenuReloadsTheRound()
    {
        Round("GameScene");
        // Restart shows the Loading screen again with the round stopped, as before Play.
        Run("click GameScene/HUD/Pause", "click GameScene/Options/Restart", "wait 1");
        Assert.True(Engine.Find("GameScene/Loading").activeSelf);
        Assert.False(GameManager.I.inGame);
    }

    [Fact]
    public void G10_SceneBehaviours()
    {
        Round("GameScene");
        GameObject traffic = Engine.Find("GameScene/Traffic/TrafficCar1");
        // A 20 hit on a traffic car takes away its control and turns on at least one signal light.
        Run("hit " + PathOf(Player) + " GameScene/Traffic/TrafficCar1 20", "wait 0.3");
        Assert.False(traffic.GetComponent<TrafficCarController>().canControl);
        Assert.Contains(traffic.GetComponent<TrafficCarController>().signalLights, l => l.intensity > 0);
        // SloMo halves timeScale, and the normal rate is back within 1.3 s.
        GameManager.I.SloMo(Player);
        Run("wait 0.1");
        Assert.Equal(0.5f, Time.timeScale);
        Run("wait 1.2");
        Assert.Equal(1, Time.timeScale);
        GameObject sloMo = Engine.Find("GameScene/HUD/SloMoCam");
        sloMo.SetActive(true);
        sloMo.GetComponent<SloMoCamUI>().enabled = false;
        Run("wait 0.7");
        Assert.False(sloMo.transform.Find("Bg").gameObject.activeSelf);
        Assert.Null(GameObject.Find("Sparks"));
        // After the camera turns, the Sign follows within 2 s until its rotation equals the
        // camera's.
        Engine.Find("GameScene/MainCamera").transform.Rotate(new Vector3(20, 90, 0));
        Run("wait 2");
        Assert.Equal(Engine.Find("GameScene/MainCamera/Camera").transform.rotation, Engine.Find("GameScene/Sign").transform.rotation);
        Assert.NotEqual(0f, Engine.Find("GameScene/Gate/Arm").GetComponent<HingeJoint>().angle);
    }
}
