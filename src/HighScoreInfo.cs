/*
 * Fills this object's Text with the best score for the current arena mode and shows a high-score
 * alert when this round matches or beats it. The stored best is read from PlayerPrefs under a key
 * chosen by the survival and special flags, and the round value comes from roundScore, or from
 * deadOpponentCount in special mode. Test drive overrides the text at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreInfo : MonoBehaviour
{
    public Text highScoreAlert;

    private int bestRoundScore;
    private int thisRoundScore;

    // Use this for initialization
    private void Start()
    {
        // Exactly one of the three reads applies: special mode wins over survival, and the other
        // two cover the non-special cases.
        if (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().isSurvival == false && SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().specialMode == false)
        {
            // A missing key reads as 0, so a first round scoring 0 already counts as a new high
            // score.
            bestRoundScore = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "BestRoundCashEndless");
            thisRoundScore = SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().roundScore;
        }

        if (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().isSurvival == true && SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().specialMode == false)
        {
            bestRoundScore = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "BestRoundCashSurvival");
            thisRoundScore = SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().roundScore;
        }

        if (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().specialMode == true)
        {
            bestRoundScore = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "BestRoundSpecial");
            thisRoundScore = SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().deadOpponentCount;
        }

        // Cash modes prefix the number with a dollar sign; special mode shows a plain count.
        if (SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().specialMode == false)
        {
            // A tie counts as a new high score, e.g. 120 against a stored 120.
            if (thisRoundScore >= bestRoundScore)
            {
                gameObject.GetComponent<Text>().text = "Best so far: $" + thisRoundScore.ToString();
                highScoreAlert.text = "NEW HIGH SCORE!";
                highScoreAlert.gameObject.SetActive(true);
            }
            else
            {
                gameObject.GetComponent<Text>().text = "Best so far: $" + bestRoundScore.ToString();
                highScoreAlert.text = "NEW HIGH SCORE!";
                highScoreAlert.gameObject.SetActive(false);
            }
        }
        else if (thisRoundScore >= bestRoundScore)
        {
            gameObject.GetComponent<Text>().text = "Best so far: " + thisRoundScore.ToString();
            highScoreAlert.text = "NEW HIGH SCORE!";
            highScoreAlert.gameObject.SetActive(true);
        }
        else
        {
            gameObject.GetComponent<Text>().text = "Best so far: " + bestRoundScore.ToString();
            highScoreAlert.text = "NEW HIGH SCORE!";
            highScoreAlert.gameObject.SetActive(false);
        }

        if (GameManager.I.isTestDrive)
        {
            gameObject.GetComponent<Text>().text = "TEST DRIVE";
            highScoreAlert.gameObject.SetActive(false);
        }
    }
}
