/*
 * Passes the menu's own activeCarIndex back to its tank selection.
 */
using UnityEngine;

public class SelectTank : MonoBehaviour
{
    public void SelectedTank()
    {
        MenuHandlerMainMenu.Instance.SelectTank(MenuHandlerMainMenu.Instance.activeCarIndex);
    }
}
