/*
 * Clicking the attached Button marks the shop menu as open and asks RewardsHandler to show its
 * start-watch view for this button's parent. If a RewardsHandler exists at Start, the button also
 * registers itself with it after a short coroutine delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CashStartButton : MonoBehaviour
{
    private Button myButton;

    private Vector3 scale;
    [SerializeField] private float maxAmp = 1.5f;
    [SerializeField] private float minAmp = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        myButton = GetComponent<Button>();
        if (RewardsHandler.Instance)
        {
            StartCoroutine(RegisterButtonDelayed());
        }

        myButton.onClick.AddListener(() => RewardedVideo()); //add event listener

    }
    IEnumerator RegisterButtonDelayed()
    {
        // WaitForSeconds counts scaled time, so a time scale of zero holds back the registration.
        yield return new WaitForSeconds(0.05f); // small delay
        RewardsHandler.Instance.RegisterButton(gameObject);
    }
    void RewardedVideo()
    {
        MenuHandlerMainMenu.Instance.shopMenuOn = true;
        RewardsHandler.Instance.LoadStartWatchView(transform.parent.gameObject);
    }
}
