/*
 * Fills this object's Text with an end-of-game message at Start, picking one of three messages
 * from GameManager flags in a fixed order: score submission first, then free drive, then speed
 * parking. Each message shows the elapsed time as mm:ss, and if no flag is set the label is left
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverInfo : MonoBehaviour {

    private Text label;
    public const string format = "{0:00}:{1:00}";

    void Start () {

        if (GameManager.I.sendScoreAtFail)
        {

            label = this.gameObject.GetComponent<Text>();

            // Rounds up before splitting: a playerTime of 125.3 becomes 126, giving 2 minutes and
            // 6 seconds, shown as 02:06.
            int minutes = Mathf.FloorToInt((Mathf.Ceil(GameManager.I.playerTime)) / 60F);
            int seconds = Mathf.FloorToInt((Mathf.Ceil(GameManager.I.playerTime)) - minutes * 60);

            label.text = "GAME FINISHED\n\nTime played: " + string.Format(format, minutes, seconds) + "\n\n*Submitted to leaderboards";

        }
        else if (GameManager.I.isFreeDrive)
        {

            label = this.gameObject.GetComponent<Text>();

            int minutes = Mathf.FloorToInt((Mathf.Ceil(GameManager.I.playerTime)) / 60F);
            int seconds = Mathf.FloorToInt((Mathf.Ceil(GameManager.I.playerTime)) - minutes * 60);

            label.text = "GAME FINISHED\n\nTime played: " + string.Format(format, minutes, seconds);

        }
        else if (GameManager.I.isSpeedParking)
        {

            label = this.gameObject.GetComponent<Text>();

            // Speed parking rounds the TimeManager timer down instead, so 125.9 shows as 02:05.
            int minutes = Mathf.FloorToInt((Mathf.Floor(TimeManager.I.timer)) / 60F);
            int seconds = Mathf.FloorToInt((Mathf.Floor(TimeManager.I.timer)) - minutes * 60);

            label.text = "YOU LOST :/\n\nTime played: " + string.Format(format, minutes, seconds);
        }

    }
}
