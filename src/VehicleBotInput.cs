using UnityEngine;

/// <summary>
/// An opponent's driver: it chases currentTarget, the player unless the scene set another. A dead
/// car's target is cleared, so it stops chasing.
/// </summary>
public class VehicleBotInput : MonoBehaviour
{
    public Transform currentTarget;

    void Start()
    {
        if (currentTarget == null && GameManager.I && GameManager.I.playerObject)
        {
            currentTarget = GameManager.I.playerObject.transform;
        }
    }
}
