using UnityEngine;

/// <summary>
/// The gameplay camera's driver flag on the MainCamera object: ArenaHandler turns it off for the
/// intro and on again for play; the EVP camera controller does the following.
/// </summary>
public class VehicleCamera : MonoBehaviour
{
}
