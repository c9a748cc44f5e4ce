/*
 * Polls every frame until the main menu reports a Google sign-in. It then restores lastMenu, hides
 * itself and, if showShowroom is set, opens the showroom.
 */
using UnityEngine;

public class NotLoggedInUI : MonoBehaviour {

    public GameObject lastMenu;
    public bool showShowroom = true;

	// Update is called once per frame
	void Update ()
    {
        if (MenuHandlerMainMenu.Instance.isLoggedInGoogle)
        {
            lastMenu.gameObject.SetActive(true);
            gameObject.SetActive(false);
            if (showShowroom) {
                MenuHandlerMainMenu.Instance.ShowroomMenu();
            }
        }
    }
}
