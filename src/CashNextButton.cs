using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Hides its parent panel and brings back the view that opened the reward flow.
/// </summary>
public class CashNextButton : MonoBehaviour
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
        // The parent is the screen holding this button, so the button must sit directly under it.
        transform.parent.gameObject.SetActive(false);
        MenuHandlerMainMenu.Instance.shopMenuOn = false;
        RewardsHandler.Instance.lastActiveView.SetActive(true);
    }

    
}
