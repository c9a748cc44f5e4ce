/*
 * Counts down from startTime each frame. Once below 0.1 s it clamps to 0 and shows the back and
 * retry buttons, so 0.08 s left reads 0.0. ResetTime hides the buttons and restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomConnectionUI : MonoBehaviour {

    public float timeLeft;
    public GameObject backButton;
    public GameObject retryButton;
    public Text counterLabel;
    public float startTime = 10f;

    // Use this for initialization
    void Start () {
        backButton.SetActive(false);
        retryButton.SetActive(false);
        timeLeft = startTime;
    }

    private void Update()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft < .1f)
        {
            timeLeft = 0;
            backButton.SetActive(true);
            retryButton.SetActive(true);
        }

        counterLabel.text = timeLeft.ToString("F1");
    }

    public void ResetTime() {
        backButton.SetActive(false);
        retryButton.SetActive(false);
        timeLeft = startTime;
    }
}
