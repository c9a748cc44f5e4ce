/*
 * Writes the end-of-match summary into its Text once, at Start. Outside races it shows either play
 * time and stars, the player's and opponent's times, or the player's time alone. In races it lists
 * names and times in ranked order.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceInfoUI : MonoBehaviour
{
    private Text label;

    public Text unlockedYeah;
    public const string format = "{0:00}:{1:00}";

    // Use this for initialization
    void Start()
    {
        label = gameObject.GetComponent<Text>();

        if (!GameManager.I.isRace)
        {
            if (GameManager.I.isSpeedParking && GameManager.I.overrideMultiplayer)
            {
                // Whole seconds are split into minutes and seconds: a timer of 125.7 gives 2 and
                // 5, shown as 02:05.
                int minutes = Mathf.FloorToInt(Mathf.Floor(TimeManager.I.timer) / 60f);
                int seconds = Mathf.FloorToInt(Mathf.Floor(TimeManager.I.timer) - (minutes * 60));

                string timePlayed = string.Format(format, minutes, seconds);
                label.text = "Time played: " + timePlayed + "\n\nYou got " + GameManager.I.newStarsForThisLevel + " stars.";
            }
            else if (!GameManager.I.overrideMultiplayer && !GameManager.I.isSpeedParking)
            {
                label.text = "Your time: " + GameManager.I.playerTime.ToString("F2") + " sec" + "\n" +
                           "Opponent time: " + GameManager.I.opponentTime.ToString("F2") + " sec";

            }
            else
            {
                // Reached when exactly one of isSpeedParking and overrideMultiplayer is set.
                label.text = "Your time: " + GameManager.I.playerTime.ToString("F2") + " sec";
            }
        }
        else
        {
            PositionManager pm = SimulatorManager.I.currentActiveLevel.GetComponent<PositionManager>();
            label.text = string.Empty;
            int counter = 0;
            int playerPos = 0;
            // names and times are read in step by position, so times needs at least as many
            // entries as names.
            foreach (var indivName in pm.names)
            {
                string lapTime = pm.times[counter];

                if (indivName == "Player")
                {
                    label.text += (counter + 1) + ". " + indivName + " \t\t\t\t\t" + lapTime + "\n\r";
                    playerPos = counter;
                }
                else if (indivName == "NaN")
                {
                    // An entry named NaN is listed as Opponent plus its own row number, for
                    // example 3. Opponent 3.
                    label.text += (counter + 1) + ". " + "Opponent " + (counter + 1) + " \t\t" + lapTime + "\n\r";
                }
                else
                {
                    label.text += (counter + 1) + ". " + indivName + " \t\t" + lapTime + "\n\r";
                }
                counter++;
            }

            // If no entry is named Player, playerPos stays 0 and the first-place label is shown
            // anyway.
            if (playerPos == 0)
            {
                unlockedYeah.gameObject.SetActive(true);
            }
            else
            {
                unlockedYeah.text = "You lost. Better luck next time :(";
                unlockedYeah.gameObject.SetActive(true);
            }

        }
    }
}
