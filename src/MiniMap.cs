using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the opponents shown on the minimap; destroyed ones drop out when the next one registers.
/// </summary>
public class MiniMap : MonoBehaviour
{
    public List<GameObject> blips = new List<GameObject>();

    public void RegisterNewMiniMapBlip(GameObject go)
    {
        blips.RemoveAll(b => b == null);
        blips.Add(go);
    }
}
