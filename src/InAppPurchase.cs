/*
 * A serializable record that describes one store product and what buying it grants.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InAppPurchase
{
    public string productId;
    public bool isSubscription;
    public Text priceLabel;
    public bool removeAds;
    public int rewardAmount;
}
