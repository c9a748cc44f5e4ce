using UnityEngine;

/// <summary>
/// The tuning camera: eases to distance behind target at the angles angleX (pitch) and angleY
/// (yaw), lagging at most maxDriftRange behind. ChangeTarget lets it glide to a new target first.
/// </summary>
public class SmootherFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 5f;
    public float maxDriftRange = 1f;
    public float angleX = 20f;
    public float angleY;

    private const float smoothing = 5f;
    private bool gliding;

    public void ChangeTarget()
    {
        // Without this, the drift limit would make the camera jump to the new target.
        gliding = true;
    }

    void LateUpdate()
    {
        if (target == null)
            return;

        Vector3 wanted = target.position + Quaternion.Euler(angleX, angleY, 0f) * new Vector3(0f, 0f, -distance);
        Vector3 pos = transform.position + (wanted - transform.position) * Mathf.Clamp01(smoothing * Time.deltaTime);
        Vector3 drift = pos - wanted;

        if (gliding)
        {
            if (drift.magnitude <= maxDriftRange)
                gliding = false;
        }
        else if (drift.magnitude > maxDriftRange)
        {
            pos = wanted + drift.normalized * maxDriftRange;
        }

        transform.position = pos;
        transform.LookAt(target.position, Vector3.up);
    }
}
