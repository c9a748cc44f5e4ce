using UnityEngine;

/// <summary>
/// Keeps the blob shadow under the car without turning with it: the blob leaves the car at Start
/// and follows its position until something parents it back (a dead car keeps its blob).
/// </summary>
public class BlobFollow : MonoBehaviour
{
    public GameObject blob;

    private Vector3 offset;

    void Start()
    {
        offset = blob.transform.position - transform.position;
        blob.transform.parent = null;
    }

    void LateUpdate()
    {
        if (blob.transform.parent == null)
        {
            blob.transform.position = transform.position + offset;
        }
    }
}
