/*
 * Drives the coin-reward watch button. It registers with RewardsHandler. While that handler allows
 * watching, a countdown of waitTime seconds keeps the button disabled, then the button turns on
 * with the FREE label. A click starts the reward video through the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashWatchButton : MonoBehaviour
{
    Button myButton;
    Text watchLabel;
    public Text timerLabel;
    string watchText = "FREE";
    float timer;
    float waitTime = 5f;

    /// <summary>
    /// On the first enable OnEnable runs before Start, while watchLabel is still unset, hence the
    /// null check. Each later enable restarts the countdown from waitTime.
    /// </summary>
    private void OnEnable()
    {
        myButton = GetComponent<Button>();
        timer = waitTime;
        if (RewardsHandler.Instance)
        {
            if (RewardsHandler.Instance.canWatch)
            {
                myButton.interactable = true;
            }
            else
            {
                myButton.interactable = false;
                if (watchLabel != null)
                {
                    watchLabel.text = "TRY LATER";
                }
            }
        }

    }

    // Use this for initialization
    void Start()
    {
        myButton = GetComponent<Button>();
        watchLabel = timerLabel;
        watchLabel.text = "TRY LATER";

        if (RewardsHandler.Instance)
        {
            StartCoroutine(RegisterButtonDelayed());
        }

        myButton.onClick.AddListener(() => { RewardedVideo(); });
    }

    IEnumerator RegisterButtonDelayed()
    {
        yield return new WaitForSeconds(0.05f);
        RewardsHandler.Instance.RegisterButton(gameObject);
    }

    private void RewardedVideo()
    {
        RewardsHandler.Instance.StartRewardVideo();
    }

    void Update()
    {
        if (watchLabel && RewardsHandler.Instance && RewardsHandler.Instance.canWatch)
        {
            timer -= Time.deltaTime;
            if (timer > 0)
            {
                myButton.interactable = false;
                // With waitTime 5, after 0.7 s the label reads WAIT 4.3s.
                watchLabel.text = "WAIT " + timer.ToString("F1") + "s";
            }
            else
            {
                timer = 0;
                myButton.interactable = true;
                watchLabel.text = watchText;
            }
        }
    }

}
