/*
 * Drives the example game's menus and scenes through scripted Run commands, then checks the state
 * left in the game's managers, in PlayerPrefs and in the Social boards and achievements.
 * QuickMatch is the shared route into the multiplayer scene, and two tests build on it. All tests
 * share the GPGSMultiplayer room, which Dispose leaves when it is still open.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Leaderboards, achievements and XP (G11) and the quick match (G12), through the example's scenes.
public class MultiplayerTests : SceneTest
{
    // The service's room outlives the scenes: a failed test must not leave it open for the next.
    public override void Dispose() { if (GPGSMultiplayer.room != null) GPGSMultiplayer.room.Leave(); base.Dispose(); }

    /// <summary>
    /// Gives the object's transform path in the form that the "touch" command in G12 expects.
    /// </summary>
    static string PathOf(GameObject g) { return Host.PathOf(g.transform); }

    /// <summary>
    /// Stops the test at once if the multiplayer scene is not loaded after one wait, so later steps
    /// never act on the menu.
    /// </summary>
    static void QuickMatch()
    {
        Run("click MainMenu/Entrance/Play", "click MainMenu/GameType/MultiplayerLevel", "wait 1");
        Assert.Equal("GameSceneMP", Application.loadedLevelName);
    }

    [Fact]
    public void G11_ScoresReachTheirBoards_KillReportsAchievement_RoundXpSaved()
    {
        Run("click MainMenu/Entrance/Play", "click MainMenu/GameType/Endless", "click MainMenu/SelectVehicle/Select", "click MainMenu/LevelSelectionEndless/Level1",
            "click MainMenu/LoadingArenaEndless/Start", "wait 1", "click Arena1/Loading/Play", "wait 12");
        // Crushing the first car tagged OtherPlayerCar must count as a kill toward the kills
        // achievement.
        Crush(GameObject.FindGameObjectsWithTag("OtherPlayerCar").First());
        Run("wait 2");
        Assert.Equal(10.0, Social.Achievements["ach_kills_10"]);
        int round = ArenaEndlessManager.Instance.roundScore;
        Assert.True(round > 0);
        Run("key Escape", "wait 3");
        // The score read before Escape must be what is saved both as PlayerExp and on the arena
        // board.
        Assert.Equal(round, PlayerPrefs.GetInt(P("PlayerExp")));
        Assert.Equal(round, Social.Boards["lb_arena"]);

        Engine.LoadScene("MainMenu");
        Run("click MainMenu/Entrance/Play", "click MainMenu/GameType/TimeTrial", "wait 1", "click GameSceneSP/Loading/Play", "wait 6");
        // Touching the parking spot ends the time trial; only the presence of the level's board
        // key is checked, not its score.
        Engine.Trigger(GameManager.I.playerObject, GameObject.FindGameObjectWithTag("ParkingSpot"));
        Run("wait 2");
        Assert.True(Social.Boards.ContainsKey(SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager>().leaderboardID));
    }

    [Fact]
    public void G12_QuickMatch_LoadsOnce_SpawnsOverPhoton_CountsDown_ShowsPosition()
    {
        QuickMatch();
        GameObject scene = Engine.Find("GameSceneMP");
        Assert.True(PhotonCrashManager.Instance.isPlayerSpawned);
        Assert.Equal("Car1(Clone)", GameManager.I.playerObject.name);
        Run("wait 10");
        // The same object after the wait shows the scene was loaded only once.
        Assert.Same(scene, Engine.Find("GameSceneMP"));
        Assert.Equal("0.0", TextAt("GameSceneMP/RoomConnection/Counter"));
        Run("click GameSceneMP/RoomConnection/Retry");
        Assert.Equal("10.0", TextAt("GameSceneMP/RoomConnection/Counter"));
        Assert.False(Engine.Find("GameSceneMP/RoomConnection/Retry").activeSelf);
        Run("click GameSceneMP/Loading/Play", "wait 5");
        // The expected label keeps its trailing space; the peer's checkpoint drops the player to 2
        // / 2, and the player touching CP1 brings it back to 1 / 2.
        Assert.Equal("Position: 1 / 2 ", TextAt("GameSceneMP/Position/Label"));
        Run("click GameSceneMP/Peer/PeerCheckpoint", "wait 0.1");
        Assert.Equal("Position: 2 / 2 ", TextAt("GameSceneMP/Position/Label"));
        Run("touch " + PathOf(GameManager.I.playerObject) + " GameSceneMP/Levels/Level 1/Checkpoints/CP1", "wait 0.1");
        Assert.Equal("Position: 1 / 2 ", TextAt("GameSceneMP/Position/Label"));
        Assert.False(GameManager.I.brakeOnStart);
        Assert.True(GameManager.I.opponentReady);
        Run("click GameSceneMP/HUD/QuitMatch", "wait 2");
        Assert.Null(GPGSMultiplayer.room);
        Assert.True(Engine.Find("GameSceneMP/GameOver").activeSelf);
    }

    [Fact]
    public void PeerQuit_WinsAMatchInPlay_NotALostOne()
    {
        QuickMatch();
        Run("click GameSceneMP/Loading/Play", "wait 5", "click GameSceneMP/Peer/PeerQuit", "wait 1");
        // The disconnect countdown reads 9-something a second after the peer quits, and the win
        // follows once it runs out.
        Assert.StartsWith("9", TextAt("GameSceneMP/HUD/Disconnected"));
        Run("wait 10");
        Assert.Null(GPGSMultiplayer.room);
        Assert.True(Engine.Find("GameSceneMP/GameWin").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt(P("_level_1_timesWon")));
        Assert.Equal(1, Social.Boards[SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager>().leaderboardID]);

        Engine.LoadScene("MainMenu");
        QuickMatch();
        // Escape comes before the peer quits here, so the win count stays 1 and a loss is recorded
        // instead.
        Run("click GameSceneMP/Loading/Play", "wait 5", "key Escape", "wait 2", "click GameSceneMP/Peer/PeerQuit", "wait 12");
        Assert.False(Engine.Find("GameSceneMP/GameWin").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt(P("_level_1_timesWon")));
        Assert.Equal(1, PlayerPrefs.GetInt(P("_level_1_timesLost")));
    }
}
