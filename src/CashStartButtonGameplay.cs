/*
 * Routes a gameplay button's click to the arena manager. Each of the three flags picks a rewarded
 * ad kind or the decline path. The button also registers with RewardsHandler when one exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class CashStartButtonGameplay : MonoBehaviour
{

    public Button myButton;
    public bool bonusMoney;
    public bool refillHealth;
    public bool noThanks;

    // Use this for initialization
    void Start()
    {
        // SET BUTTON HOOK
        myButton = GetComponent<Button>();
        // Registration waits 0.05 s in a coroutine. With no RewardsHandler in the scene the button
        // still works but is never registered.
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
        // The flags are checked independently, so a button with several flags set triggers each
        // matching call in turn.
        if (bonusMoney) {
            ArenaEndlessManager.Instance.ShowUnityRewardedAd(gameObject, "bonusMoney");
        }
        if (refillHealth)
        {
            ArenaEndlessManager.Instance.ShowUnityRewardedAd(gameObject, "refillHealth");
        }
        if (noThanks)
        {
            ArenaEndlessManager.Instance.VideoNoThanks();
        }
    }

}
