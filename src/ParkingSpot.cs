using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round's finish, on the object tagged ParkingSpot: the player entering its trigger wins the
/// round once (EndGame takes the round time from TimeManager).
/// </summary>
public class ParkingSpot : MonoBehaviour
{
    public Text timerText;

    void Update()
    {
        // GameManager shows the label once the opponent has finished; it then counts the time
        // left, or the time passed when the round has no limit.
        if (timerText && timerText.gameObject.activeInHierarchy)
        {
            float shown = TimeManager.I.timeToComplete > 0 ? TimeManager.I.left : TimeManager.I.timer;
            timerText.text = shown.ToString("F2");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        GameManager gm = GameManager.I;
        if (gm.playerObject == null || other.transform.root != gm.playerObject.transform)
            return;

        // A finished or ended round is not finished again.
        if (gm.playerFinished || !gm.inGame)
            return;

        gm.playerFinished = true;
        gm.EndGame("Win");
    }
}
