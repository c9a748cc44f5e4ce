using UnityEngine;

/// <summary>
/// The waypoint driver of the multiplayer opponent car; only referenced, it carries nothing here.
/// </summary>
public class s_Waypoints_MP : MonoBehaviour
{
}
