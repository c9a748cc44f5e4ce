/*
 * Button handler that passes the showroom's current index to the main menu, using the big-car
 * index and method when isBig is set.
 */
using UnityEngine;

public class SelectCar : MonoBehaviour
{
    public bool isBig;

    public void SelectedCar()
    {
        if (!isBig)
        {
            MenuHandlerMainMenu.Instance.SelectCar(Showroom.Instance.carIndex);
        }
        else
        {
            MenuHandlerMainMenu.Instance.SelectBigCar(Showroom.Instance.carBigIndex);
        }
        
    }
}
