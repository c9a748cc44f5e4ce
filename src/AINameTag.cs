using UnityEngine;

/// <summary>
/// An opponent's name tag; it faces cam, the camera ArenaHandler hands it (intro, then gameplay).
/// </summary>
public class AINameTag : MonoBehaviour
{
    public Transform cam;

    void LateUpdate()
    {
        if (cam == null)
            return;
        // Turned the way the camera looks, so the text reads the right way round.
        transform.LookAt(transform.position + cam.rotation * Vector3.forward, cam.rotation * Vector3.up);
    }
}
