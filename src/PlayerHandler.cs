using UnityEngine;

/// <summary>
/// On the player vehicle: its tank turret and shell launcher, its boost, and the pickups it drives
/// through (coins, rings and the level's checkpoints).
/// </summary>
public class PlayerHandler : MonoBehaviour
{
    public TankTurret tankTurret;
    public TankShellFire tsf;
    public float currentBoost;

    void OnTriggerEnter(Collider other)
    {
        GameManager gm = GameManager.I;
        GameObject go = other.gameObject;

        // CollectableObjets tags its coin children by value.
        int coinValue = 0;
        switch (go.tag)
        {
            case "TwentyFiveCoins": coinValue = 25; break;
            case "FiftyCoins": coinValue = 50; break;
            case "HundredCoins": coinValue = 100; break;
            case "FiveHundredCoins": coinValue = 500; break;
        }

        // Hidden first, so a coin or ring counts once; it counts toward the level's goal only while the
        // round runs (DeductCoins/DeductRings may end the round).
        if (coinValue > 0)
        {
            go.SetActive(false);
            gm.AddScore(coinValue);
            if (gm.collectCoinsForWin && gm.inGame)
                gm.DeductCoins();
            return;
        }

        if (go.tag == "Ring")
        {
            go.SetActive(false);
            if (gm.passRingsForWin && gm.inGame)
                gm.DeductRings();
            return;
        }

        if (SimulatorManager.I.currentActiveLevel == null)
            return;
        CheckpointManager cm = SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager>();
        if (cm == null || cm.checkpoints == null)
            return;

        // Only the next checkpoint in order counts; a passed one, or one ahead of it, does not.
        int next = cm.lastSpotPassedIndex + 1;
        if (next > cm.totalCheckPoints)
            return;
        for (Transform t = other.transform; t != null; t = t.parent)
        {
            if (t == cm.checkpoints[next])
            {
                cm.UpdateCheckpointIndex();
                gm.lastCheckpointSpawnPoint = cm.checkpoints[next];
                // In a match, the car's transform packet tells the peer the checkpoint (its last field); its
                // input fields stay 0, as no inputs are kept here.
                if (!gm.overrideMultiplayer)
                {
                    Vector3 p = transform.position, r = transform.eulerAngles, v = GetComponent<Rigidbody>().velocity;
                    GPGSActions.I.SendTransformUnreliable("T", p.x, p.y, p.z, r.x, r.y, r.z, v.x, v.y, v.z, 0f, 0f, 0f, true, cm.lastSpotPassedIndex);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Sent by ArenaHandler around its intro: the player cannot drive or shoot until it ends.
    /// </summary>
    void DisableController()
    {
        SetControllers(false);
    }

    void EnableController()
    {
        SetControllers(true);
    }

    void SetControllers(bool status)
    {
        if (GetComponent<EVP.VehicleController>())
            GetComponent<EVP.VehicleController>().enabled = status;
        if (GetComponent<RobotController>())
            GetComponent<RobotController>().enabled = status;
    }
}
