using UnityEngine;

/// <summary>
/// A camera setup: its children are the camera's spots, and each ChangeCamPosition puts the main
/// camera on the next one, back to the first after the last.
/// </summary>
public class NextCamPosition : MonoBehaviour
{
    private int index = -1;

    public void ChangeCamPosition()
    {
        if (transform.childCount == 0)
            return;

        index = (index + 1) % transform.childCount;
        Transform spot = transform.GetChild(index);
        Transform cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
        cam.position = spot.position;
        cam.rotation = spot.rotation;
    }
}
