using UnityEngine;

/// <summary>
/// An opponent's driver: it chases currentTarget. A dead car's target is cleared, so it stops
/// chasing.
/// </summary>
public class VehicleBotInput : MonoBehaviour
{
    public Transform currentTarget;
}
