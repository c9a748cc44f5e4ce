using UnityEngine;

/// <summary>
/// What a player gets without a paid subscription: the showrooms sell cars and tanks up to these
/// counts (one-based), and the reward screen opens past them. Nothing here sells a subscription.
/// </summary>
public class SubscriptionManager : MonoBehaviour
{
    private static SubscriptionManager _Instance;

    public static SubscriptionManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<SubscriptionManager>();
            }

            return _Instance;
        }
    }

    public int unlockedCars;
    public int unlockedTanks;
    public bool isSubscribed;
}
