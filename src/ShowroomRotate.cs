using UnityEngine;

/// <summary>
/// Turns the showroom car slowly about its vertical axis; Showroom disables it to stop the turn.
/// </summary>
public class ShowroomRotate : MonoBehaviour
{
    private const float degreesPerSecond = 15f;

    void Update()
    {
        transform.Rotate(Vector3.up * degreesPerSecond * Time.deltaTime);
    }
}
