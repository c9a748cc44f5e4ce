using UnityEngine;

/// <summary>
/// The on-screen steering wheel of the multiplayer HUD; only referenced, it carries nothing here.
/// </summary>
public class SteeringWheel : MonoBehaviour
{
}
