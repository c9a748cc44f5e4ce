using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-match online state: the disconnect notice, the player and opponent references, and the
/// checkpoint tracking for the current level.
/// </summary>
public class MP_GameManager : MonoBehaviour
{

    public float disconnectEndTime;
    public float disconnectNoticeTime;
    public Text disconnectTimer;
    public GameObject disconnectNotice;
    private float timer;
    private bool firedQuit;
    public bool disconnectQuit;

    public SteeringWheel sw;
    /// <summary>
    /// Reference for gas controller.
    /// </summary>
    public RCCUIController gas;
    /// <summary>
    /// Reference for brake controller.
    /// </summary>
    public RCCUIController brake;
    /// <summary>
    /// Reference for gearbox controller.
    /// </summary>
    public GearBoxUI gearbox;

    // Player Main variables
    public GameObject playerCar;
    private EVP.VehicleController pvc;
    public Transform playerTransform;
    public Rigidbody playerRigid;

    // Opponent objects
    public GameObject otherPlayerCar;
    public s_Waypoints_MP opController;

    public GPGSActions mp;
    public bool mpEnabled;

    private float nextBroadcastTime;

    public Text msgDebug;
    public float timeSinceStart;

    public float timeSinceLastMessage;
    public float msgTimeDiff;

    public GameObject opponentEndLabel;

    public CheckpointManager cm;

    // Use this for initialization
    void Start()
    {        
        mp = gameObject.GetComponent<GPGSActions>();
        opponentEndLabel.SetActive(false);

        // Requires the active level object to carry a CheckpointManager.
        cm = SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager>();

        // The disconnect countdown starts at the notice time.
        timer = disconnectNoticeTime;
    }

    /// <summary>
    /// After the opponent's quit, while the match is still played, the notice counts down from
    /// disconnectNoticeTime; at disconnectEndTime the match ends once.
    /// </summary>
    void Update()
    {
        timeSinceStart += Time.deltaTime;
        if (!disconnectQuit || firedQuit || !GameManager.I.inGame)
            return;
        disconnectNotice.SetActive(true);
        timer -= Time.deltaTime;
        disconnectTimer.text = Mathf.Max(timer, 0f).ToString("F0");
        if (timer <= disconnectEndTime)
        {
            firedQuit = true;
            StartCoroutine(EndGameDisconnected());
        }
    }

    /// <summary>
    /// Ending a match on disconnect counts as a win for the player who stayed. The short wait lets
    /// the current frame finish first.
    /// </summary>
    IEnumerator EndGameDisconnected() {
        yield return new WaitForSeconds(.1f);
        GameManager.I.inGame = false;
        GPGSActions.I.LeaveRoom();
        GameManager.I.EndGame("Win");
    }


    #region Leaderboard

    public void ShowLeaderboardForEndless(string lid)
    {
        GPGSActions.I.ShowLeaderboard(lid);
    }

    #endregion

}
