using UnityEngine;

/// <summary>
/// Logs the player's menu and purchase events.
/// </summary>
public class AnalyticsManager : ALRORIOSingleton<AnalyticsManager>
{
    public void OnMenuEnable(string eventName)
    {
        Debug.Log("[Analytics] " + eventName);
    }
}
