using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the round's total on the win screen, in the Text on this object.
/// </summary>
public class DisplayTotal : MonoBehaviour
{
    public void Display(int total)
    {
        GetComponent<Text>().text = total.ToString();
    }
}
