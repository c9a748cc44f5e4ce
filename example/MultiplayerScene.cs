using UnityEngine;
using UnityEngine.UI;

// GameSceneMP, the quick match's scene: a standard round (GameScenes.BuildRound) set up for two players,
// the player's car spawned over Photon, the room countdown, the position label and the quit button.
public static class MultiplayerScene
{
    public static void Register()
    {
        Engine.RegisterScene("GameSceneMP", () => GameScenes.BuildRound("GameSceneMP", Configure));
    }

    static void Configure(GameObject root)
    {
        GameManager gm = root.GetComponentInChildren<GameManager>(true);
        gm.overrideMultiplayer = false;
        // The network cars are the player's own cars, spawned by name through Photon.
        VehicleList list = root.GetComponentInChildren<VehicleList>(true);
        list.multiplayerCars = list.playerCars;
        Build.Add<PhotonCrashManager>("PhotonCrashManager", root, p => p.isMultiplayerEnabled = true);

        MenuHandlerGameplay menu = root.GetComponentInChildren<MenuHandlerGameplay>(true);
        GPGSActions gpgs = root.GetComponentInChildren<GPGSActions>(true);
        GameObject hud = root.transform.Find("HUD").gameObject;

        GameObject room = Build.Go("RoomConnection", root);
        RoomConnectionUI roomUI = Build.Add<RoomConnectionUI>(room, r => { r.startTime = 10f; r.counterLabel = Build.Label("Counter", room); });
        Button back = Build.Button("Back", room, gpgs.LeaveRoom);
        back.onClick.AddListener(menu.MainMenu);
        roomUI.backButton = back.gameObject;
        roomUI.retryButton = Build.Button("Retry", room, roomUI.ResetTime).gameObject;

        // Beside the HUD, which the options panel hides (that would stop its coroutine).
        Build.Add<PositionUI>(Build.Go("Position", root), p => Build.Label("Label", p.gameObject));

        Button quit = Build.Button("QuitMatch", hud, gpgs.SendQuitUnreliable);
        quit.onClick.AddListener(gpgs.LeaveRoom);
        quit.onClick.AddListener(gpgs.QuitMatch);

        MP_GameManager mp = root.GetComponentInChildren<MP_GameManager>(true);
        // The played level's board: SimulatorManager holds the level that the menu chose.
        Build.Button("Leaderboard", root.transform.Find("GameWin").gameObject, () => mp.ShowLeaderboardForEndless(SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager>().leaderboardID));

        // The host's part: the matched peer, who can quit the match or pass its next checkpoint.
        GameObject peer = Build.Go("Peer", root);
        Build.Button("PeerQuit", peer, GPGSMultiplayer.PeerQuit);
        Build.Button("PeerCheckpoint", peer, GPGSMultiplayer.PeerPassCheckpoint);
    }
}
