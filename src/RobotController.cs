using UnityEngine;

/// <summary>
/// The player's mech: shoots with its shell launcher and aims with its turret. Disabled at the end
/// of the round, it no longer shoots.
/// </summary>
public class RobotController : MonoBehaviour
{
    public TankShellFire tsf;
    public Turret_CS turret;

    public void Shoot()
    {
        if (!enabled)
            return;
        tsf.FireProjectile();
    }

    public void SetCanSeek(bool status)
    {
        turret.SetCanSeek(status);
    }
}
