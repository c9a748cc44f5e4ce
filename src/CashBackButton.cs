/*
 * Closes the reward start screen and brings back RewardsHandler's last active view when the
 * attached Button is clicked. Outside the two big-vehicle modes it also clears the main menu's
 * shop flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashBackButton : MonoBehaviour
{
    private Button myButton;

    // Start is called before the first frame update
    void Start()
    {
        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(() => BackToLastMenu()); //add event listener

    }

    void BackToLastMenu()
    {
        // In BigVehicleMode and BigVsSmallMode the shop flag is left as it is; only the view
        // switch below runs.
        if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVehicleMode
            || ModeManager.Instance.activeGameMode == ModeManager.ModeType.BigVsSmallMode)
        {
            
        }
        else
        {
            MenuHandlerMainMenu.Instance.shopMenuOn = false;
        }
        RewardsHandler.Instance.rewardStartScreen.SetActive(false);
        RewardsHandler.Instance.lastActiveView.SetActive(true);
    }
}
