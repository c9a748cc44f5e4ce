using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race standings of a level, in finishing order: each name with its lap time at the same
/// index. RaceInfoUI lists them; "Player" marks the player and "NaN" an unnamed opponent.
/// </summary>
public class PositionManager : MonoBehaviour
{
    public List<string> names = new List<string>();
    public List<string> times = new List<string>();
}
