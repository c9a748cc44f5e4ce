// Stand-in for the SAIC smart AI car controller: its control switch, route and tuning as data.
using UnityEngine;

public class SAICSmartAICar : MonoBehaviour
{
    public bool canControl = true;
    public int AIIndex;
    public Transform waypoint;
    public float engineTorque = 600f;
    public float antiRoll = 1000f;

    // Forward speed in m/s (negative in reverse), read from the Rigidbody.
    public float speed
    {
        get
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            return rb == null ? 0f : Vector3.Dot(rb.velocity, transform.forward);
        }
    }
}
