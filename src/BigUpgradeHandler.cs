/// <summary>
/// Garage panel for the big car: the upgrade shop on the BigSpeedIndex_/BigSpeedValue_ keys.
/// </summary>
public class BigUpgradeHandler : UpgradeShop {

    protected override string KeyPrefix { get { return "Big"; } }
}
