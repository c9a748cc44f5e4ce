/*
 * Turns this object every frame to match the main camera's facing and up direction, so it appears
 * square-on on screen.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera m_camera;

    private void Start()
    {
        m_camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Camera>();
    }

    private void Update()
    {
        transform.LookAt(transform.position + m_camera.transform.rotation * Vector3.forward,
            m_camera.transform.rotation * Vector3.up);
    }
}
