/*
 * Connects the game to the Social API for sign-in and leaderboard scores, and to GPGSMultiplayer's
 * room for real-time play. Outgoing messages are comma-separated UTF-8 strings sent to every
 * participant, most of them unreliably. Incoming messages are decoded, stamped with
 * MP_GameManager's clock, and checked for the peer's ready flag, its last checkpoint and its quit.
 * Room callbacks set _isGameInProgress, which Update turns into loading the multiplayer scene
 * unless a single-player match was chosen.
 */
using System;
using UnityEngine;

/// <summary>
/// Online play and leaderboard hooks: leaderboards through Social, the quick-match room through
/// the multiplayer service.
/// </summary>
public class GPGSActions : ALRORIOSingleton<GPGSActions>
{
    public string lead_ID;
    public string _lastReceivedMessage = string.Empty;
    public bool _isGameInProgress;
    public bool _isGameOver;
    bool callOverOnce;
    public float _lastMessageTime;

    public bool isSingle;

    public void QuitMatch() {
        // Time scale goes back to 1 before the match is reported as a loss.
        Time.timeScale = 1;
        GameManager.I.EndGame("Fail");
    }

    public void AuthUser(){
        Debug.Log("trying to auth");
        // No callback is passed, so the outcome of sign-in is not observed here.
        Social.localUser.Authenticate(null);
    }

    public void ShowLeaderboard(string leaderboardID)
    {
        Social.ShowLeaderboardUI(leaderboardID);
    }

    public void LoadScoresForLeaderboard(string lead_ID)
    {
    }

    public void SubmitLeaderboardScore(int score)
    {
        // Submits against the stored lead_ID field rather than a passed ID.
        SubmitScoreForLeaderboard(lead_ID, score);
    }

    public void SubmitScoreForLeaderboard(string lid, int score)
    {
        Social.ReportScore(score, lid, null);
    }

    public void ShowLeaderboards()
    {
        Social.ShowLeaderboardUI();
    }

    public void GetLeaderBoardMeta()
    {
    }

    #region MultiPlayer

    public void StartQuickMatch()
    {
        GPGSMultiplayer.CreateQuickMatch();
    }

    public string GetCurrentParticipantId()
    {
        return string.Empty;
    }

    public void ShowShare(string url)
    {
    }

    public void SendMessageUnreliable()
    {
        byte[] message = System.Text.Encoding.UTF8.GetBytes("Current time: " + System.DateTime.Now);
        // With no room, the null-conditional call sends nothing. The false argument asks for
        // unreliable delivery.
        GPGSMultiplayer.room?.SendMessageToAll(false, message);
    }

    public void SendTransformUnreliable(string code, float ppX, float ppY, float ppZ, float prX, float prY, float prZ,
                                        float pvX, float pvY, float pvZ,
                                        float swI, float gI, float bI,
                                        bool forward, int lcp)
    {
        // Field order is code, then twelve floats with two decimals, then forward as True or
        // False, then lcp. When code is T, the receiver takes the last field as the checkpoint. So
        // code T with lcp 4 ends the text in ,4 and sets the opponent index to 4.
        byte[] message = System.Text.Encoding.UTF8.GetBytes(
            code + "," +
            ppX.ToString("F2") + "," + ppY.ToString("F2") + "," + ppZ.ToString("F2") + "," +
            prX.ToString("F2") + "," + prY.ToString("F2") + "," + prZ.ToString("F2") + "," +
            pvX.ToString("F2") + "," + pvY.ToString("F2") + "," + pvZ.ToString("F2") + "," +
            swI.ToString("F2") + "," + gI.ToString("F2") + "," + bI.ToString("F2") + "," +
            forward + "," +
            lcp);
        GPGSMultiplayer.room?.SendMessageToAll(false, message);
    }

    public void SendInputUnreliable(float steer, float throttle, float brake)
    {
        // These floats use default formatting, not the fixed two decimals of the transform
        // message.
        byte[] message = System.Text.Encoding.UTF8.GetBytes("I," + steer + "," + throttle + "," + brake);
        GPGSMultiplayer.room?.SendMessageToAll(false, message);
    }
    
    public void SendPositionUnreliable(bool status)
    {
        // A bool prints as True or False, so SendPositionUnreliable(true) produces exactly the
        // P,True text the receiver checks for.
        byte[] message = System.Text.Encoding.UTF8.GetBytes("P," + status);
        GPGSMultiplayer.room?.SendMessageToAll(false, message);
    }

    public void SendQuitUnreliable()
    {
        byte[] message = System.Text.Encoding.UTF8.GetBytes("PlayerQuit");
        GPGSMultiplayer.room?.SendMessageToAll(false, message);
    }

    public void SendCarIdReliable(int carIndex)
    {
        byte[] message = System.Text.Encoding.UTF8.GetBytes("C," + carIndex);
        // Only this message is sent reliably.
        GPGSMultiplayer.room?.SendMessageToAll(true, message);
    }

    #endregion

    public void LeaveRoom()
    {
        GPGSMultiplayer.room?.Leave();
    }

    void Start()
    {
        AuthUser();
    }

    public bool IsSignedIn()
    {
        return true;
    }

    #region QuickMatch

    public void QuickSceneMatch(string levelNum) {
        // Stores Level N under both keys but loads no scene here. With isSingle false, Update
        // loads the multiplayer scene once the room succeeds.
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + levelNum);
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + levelNum);
        isSingle = false;
    }

    public void QuickSceneMatchSingle(string levelNum)
    {
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + levelNum);
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + levelNum);
        isSingle = true;
        Application.LoadLevel("GameSceneSP");
    }

	public void QuitMatchMainMenu()
	{
    }
    #endregion

    void Update()
    {
        if (_isGameInProgress && !isSingle)
        {
            Application.LoadLevel("GameSceneMP");
        }

        // callOverOnce is never reset in this class, so the game-over clearing happens once per
        // component lifetime.
        if (_isGameOver && !callOverOnce)
        {
            _isGameInProgress = false;
            callOverOnce = true;
        }

    }

    void OnEnable()
    {
        // All three subscriptions are removed in OnDisable, so a disabled object stops receiving
        // room callbacks.
        GPGSMultiplayer.onWaitingRoomCompletedEvent += onWaitingRoomCompletedEvent;
        GPGSMultiplayer.onDisconnectedOrLeftRoom += onDisconnectedOrLeftRoom;
        GPGSMultiplayer.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
    }

    void OnDisable()
    {
        GPGSMultiplayer.onWaitingRoomCompletedEvent -= onWaitingRoomCompletedEvent;
        GPGSMultiplayer.onDisconnectedOrLeftRoom -= onDisconnectedOrLeftRoom;
        GPGSMultiplayer.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
    }

    void onWaitingRoomCompletedEvent(bool didSucceed)
    {
        _isGameInProgress = didSucceed;
    }

    void onDisconnectedOrLeftRoom()
    {
        _isGameInProgress = false;
    }

    void onRealTimeMessageReceivedEvent(string senderParticipantId, byte[] message)
    {
        string msg = System.Text.Encoding.UTF8.GetString(message);
        _lastReceivedMessage = string.Format(msg);

        // MP_GameManager must be on the same GameObject. Its timeSinceStart records when the last
        // message arrived.
        _lastMessageTime = gameObject.GetComponent<MP_GameManager>().timeSinceStart;
        // The peer's ready status lets the synced start go.
        if (msg == "P,True")
            GameManager.I.opponentReady = true;
        // The peer's transform packet ends with its last checkpoint, which PositionUI compares.
        if (msg.StartsWith("T,"))
            GameManager.I.lastOpponentCheckpointIndex = int.Parse(msg.Substring(msg.LastIndexOf(',') + 1));
        // Sets MP_GameManager.disconnectQuit, which starts its disconnect countdown while the
        // match is still in play.
        if (msg == "PlayerQuit") {
            _isGameOver = true;
            gameObject.GetComponent<MP_GameManager>().disconnectQuit = true;
        }

    }
}
