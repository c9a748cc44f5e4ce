/*
 * Drives a traffic car through its wheel colliders. Each physics step it brakes when the forward
 * ray hits the layer mask, and otherwise accelerates up to a speed cap that RandomizeSpeed
 * reshuffles every five seconds. A collision with the Player-tagged object clears control and
 * rigidbody constraints. Once the car is more than 20 units ahead of the player along z, it is
 * straightened and given control back. Signal lights blink while control is lost.
 */
using System.Collections.Generic;
using UnityEngine;


//######################################################
//Traffic car
//######################################################

public class TrafficCarController : MonoBehaviour
{
    public float dist;
    GameObject player;



    public bool canControl = true;
    public float speed;
    public float engineTorque = 0.15f;
    public float maximumSpeed = 50f;
    /// <summary>
    /// Centre of RandomizeSpeed's ±10 range, captured in Start before any randomizing.
    /// </summary>
    float defMaximumSpeed;

    public float brake = 100f;

    public Transform CoM; //centre of mass, empty gameobject, child of car
    public LayerMask layer;
    WheelCollider[] wc;

    /// <summary>
    /// Height restored when a crashed car is reset.
    /// </summary>
    float defY;

    public bool crashed;

    public bool nightMode;

    public List<Light> brakeLights = new List<Light>();
    public List<Light> signalLights = new List<Light>();

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        wc = GetComponentsInChildren<WheelCollider>();

        defY = transform.position.y;

        defMaximumSpeed = maximumSpeed;

        GetComponent<Rigidbody>().centerOfMass = CoM.localPosition;

        // One-off forward push of 5 units per second, so the car is already moving when physics
        // starts.
        GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 5f, ForceMode.VelocityChange);



        //randomize speed limit
        InvokeRepeating("RandomizeSpeed", 5f, 5f);




        // Lights are sorted by GameObject name; lights with other names are ignored.
        foreach (Light c in transform.GetComponentsInChildren<Light>())
        {
            if (c.name == "Brake Light")
                brakeLights.Add(c);
        }

        foreach (Light c in transform.GetComponentsInChildren<Light>())
        {
            if (c.name == "Signal Light")
                signalLights.Add(c);
        }


        if (nightMode)
        {
            foreach (Light c in brakeLights)
            {
                c.enabled = true;
                c.intensity = 0.35f;
                c.GetComponent<TrailRenderer>().enabled = true;
            }
        }
        else
        {
            foreach (Light c in brakeLights)
            {
                c.GetComponent<TrailRenderer>().enabled = false;
            }
        }


    }

    void FixedUpdate()
    {
        SignalLights();


        // Rigidbody speed times 3, compared with maximumSpeed: 10 units per second gives 30.
        speed = GetComponent<Rigidbody>().velocity.magnitude * 3.0f;

        Debug.DrawRay(transform.position, transform.forward * 10f, Color.white);


        RaycastHit hit;
        // An obstacle within 10 units ahead on the layer mask brakes fully. Without control, the
        // else branch brakes as well.
        if (Physics.Raycast(transform.position, transform.forward, out hit, 10f, layer)
            && canControl)
        {

            Debug.DrawRay(transform.position, transform.forward * 10f, Color.red);

            foreach (WheelCollider wheel in wc)
            {
                wheel.motorTorque = 0;
                wheel.brakeTorque = brake;
            }
        }
        else
        {

            if (canControl && speed < maximumSpeed)
            {
                foreach (WheelCollider wheel in wc)
                {
                    wheel.motorTorque = engineTorque;
                    wheel.brakeTorque = 0;
                }
            }
            else
            {
                foreach (WheelCollider wheel in wc)
                {
                    wheel.motorTorque = 0;
                    wheel.brakeTorque = brake;
                }
            }

        }







        // Positive when the car is ahead of the player along z. Past 20, a crashed car is
        // straightened, put back at its start height and has its brakes released.
        dist = transform.position.z - player.transform.position.z;

        if (dist > 20 && !canControl)
        {
            transform.rotation = Quaternion.identity;
            transform.position = new Vector3(transform.position.x, defY, transform.position.z);
            canControl = true;
            crashed = false;

            foreach (WheelCollider wheel in wc)
            {
                wheel.brakeTorque = 0f;
            }
        }

    }

    void OnTriggerStay(Collider col)
    {
        // Any overlap with a TrafficCar-layer collider passes this car to
        // TrafficPooling.RePositionObjects on every physics step the overlap lasts.
        if (col.transform.gameObject.layer == LayerMask.NameToLayer("TrafficCar"))
        {
            TrafficPooling.RePositionObjects(this.gameObject);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            canControl = false;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            crashed = true;

            foreach (WheelCollider wheel in wc)
            {
                wheel.brakeTorque = brake;
            }
        }

    }



    void SignalLights()
    {

        for (int i = 0; i < signalLights.Count; i++)
        {
            if (!canControl && signalLights.Count > 0)
            {
                // Whole half-seconds alternate parity, so the lights fade toward 3 for half a
                // second and toward 0 for the next. At 1.2 s the value is 2, even, so they
                // brighten.
                if (Mathf.Approximately((int)(Time.time * 2) % 2, 0))
                {
                    signalLights[i].intensity = Mathf.Lerp(signalLights[i].intensity, 3, Time.deltaTime * 10);
                }
                else
                {
                    signalLights[i].intensity = Mathf.Lerp(signalLights[i].intensity, 0, Time.deltaTime * 10);
                }
            }
            else
            {
                signalLights[i].intensity = 0;
            }

        }
    }

    void RandomizeSpeed()
    {
        // With a default of 50, the cap lands between 40 and 60.
        maximumSpeed = Random.Range(defMaximumSpeed - 10f, defMaximumSpeed + 10f);
    }
}
