using UnityEngine;

/// <summary>
/// Recycles the traffic: a car left far behind the player, or handed over by its controller, is
/// moved ahead of the player in its lane, where its controller puts a crashed car back upright.
/// </summary>
public class TrafficPooling : MonoBehaviour
{
    private const float behindLimit = 30f;
    private const float aheadMin = 80f;
    private const float aheadMax = 150f;

    void Update()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
            return;

        foreach (TrafficCarController car in FindObjectsOfType<TrafficCarController>())
        {
            if (player.transform.position.z - car.transform.position.z > behindLimit)
            {
                RePositionObjects(car.gameObject);
            }
        }
    }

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
