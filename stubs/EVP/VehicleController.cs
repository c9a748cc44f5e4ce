// Stand-in for Edy's Vehicle Physics (EVP): the vehicle controller, its settings and inputs as data.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public Transform centerOfMass;
        public float maxSpeedForward = 27.0f;
        public float maxDriveForce = 2000.0f;
        public float brakeInput;

        // Forward speed in m/s (negative in reverse), read from the Rigidbody as EVP does.
        public float speed
        {
            get
            {
                Rigidbody rb = GetComponent<Rigidbody>();
                return rb == null ? 0f : Vector3.Dot(rb.velocity, transform.forward);
            }
        }

        // Stops the vehicle and sets it upright, keeping its heading.
        public void ResetVehicle()
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null) { rb.velocity = Vector3.zero; rb.angularVelocity = Vector3.zero; }
            transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
        }
    }
}
