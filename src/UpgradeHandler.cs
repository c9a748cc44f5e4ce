/// <summary>
/// Garage panel for the regular car: the upgrade shop on the SpeedIndex_/SpeedValue_ keys that
/// DamageManager reads. It derives from UpgradeShop, not BigUpgradeHandler, so
/// FindObjectOfType&lt;BigUpgradeHandler&gt;() finds only the big shop.
/// </summary>
public class UpgradeHandler : UpgradeShop {
}
