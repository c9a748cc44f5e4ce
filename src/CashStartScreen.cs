using UnityEngine;

/// <summary>
/// Asks for a rewarded video to load each time the screen opens, so one is more likely to be ready
/// by the time the player taps.
/// </summary>
public class CashStartScreen : MonoBehaviour
{
    private void OnEnable()
    {
        if (AdManager.I) {
            AdManager.I.RequestRewardedVideo(); 
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
