using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gear control of the touch HUD; hidden with its button when the round plays without a
/// gearbox.
/// </summary>
public class GearBoxUI : ALRORIOSingleton<GearBoxUI>
{
    public Button gearboxButton;
}
