using UnityEngine;

/// <summary>
/// The level roots of a gameplay scene; SimulatorManager keeps only the selected one active.
/// </summary>
public class SimpleLevelManager : ALRORIOSingleton<SimpleLevelManager>
{
    public GameObject[] levels;
}
