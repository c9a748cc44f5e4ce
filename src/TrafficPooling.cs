using UnityEngine;

/// <summary>
/// Recycles the traffic: a car handed over by its controller is moved ahead of the player in its
/// lane, where its controller puts a crashed car back upright.
/// </summary>
public class TrafficPooling : MonoBehaviour
{
    private const float aheadMin = 80f;
    private const float aheadMax = 150f;

    public static void RePositionObjects(GameObject car)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
            return;

        // Keeps x (the lane) and height; only the distance along z changes.
        Vector3 pos = car.transform.position;
        car.transform.position = new Vector3(pos.x, pos.y, player.transform.position.z + Random.Range(aheadMin, aheadMax));
    }
}
