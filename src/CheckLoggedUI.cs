/*
 * Swaps the current menu for the next one. Depending on the two flags, it also asks the main menu
 * handler to open the showroom, the big showroom, or both in that order.
 */
using UnityEngine;

public class CheckLoggedUI : MonoBehaviour
{

    public GameObject currentMenu;
    public GameObject nextMenu;
    public GameObject notLoggedMenu;
    public bool showShowroom;
    public bool showBigShowroom;

    public void CheckSignStatusAndLoadMenu() {
        bool isSignedIn = true;
        if (isSignedIn)
        {
            nextMenu.SetActive(true);
            currentMenu.SetActive(false);
            if (showShowroom) {
                MenuHandlerMainMenu.Instance.ShowroomMenu();
            }
            if (showBigShowroom)
            {
                MenuHandlerMainMenu.Instance.BigShowroomMenu();
            }
        }
        else {
            notLoggedMenu.SetActive(true);
            currentMenu.SetActive(false);
        }
    }
}
