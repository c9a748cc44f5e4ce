using UnityEngine;

/// <summary>
/// The garage camera: circles target slowly at its current distance and height, looking at it.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
    public Transform target;

    private const float degreesPerSecond = 10f;

    void LateUpdate()
    {
        if (target == null)
            return;
        Vector3 offset = transform.position - target.position;
        transform.position = target.position + Quaternion.Euler(0f, degreesPerSecond * Time.deltaTime, 0f) * offset;
        transform.LookAt(target.position, Vector3.up);
    }
}
