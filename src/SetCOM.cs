/*
 * At start, sets the Rigidbody's centre of mass to the COM child's local position, scaled per axis
 * by this object's local scale.
 */
using UnityEngine;

public class SetCOM : MonoBehaviour
{
    public Transform COM;

    void Start()
    {
        // Example: with COM at (0, 0.5, 1) and scale (2, 2, 2), the centre of mass is (0, 1, 2).
        this.GetComponent<Rigidbody>().centerOfMass = new Vector3(this.COM.transform.localPosition.x * this.transform.localScale.x, this.COM.transform.localPosition.y * this.transform.localScale.y, this.COM.transform.localPosition.z * this.transform.localScale.z);
    }
}
