using UnityEngine;

/// <summary>
/// An arena pickup: the player entering its trigger calls its effect on the PowerUpManager beside
/// SimulatorManager, which hides it and respawns it.
/// </summary>
public class PowerUp : MonoBehaviour
{
    public enum Effect
    {
        Coin,
        Repair,
        Boost,
        Explosion,
        Strength
    }

    public Effect effect;
    public bool giveHealth;
    public int coinValue;

    void OnTriggerEnter(Collider other)
    {
        GameObject player = GameManager.I.playerObject;
        if (player == null || other.transform.root != player.transform)
            return;

        PowerUpManager pum = SimulatorManager.I.GetComponent<PowerUpManager>();
        switch (effect)
        {
            case Effect.Coin: pum.CoinCollected(gameObject); break;
            case Effect.Repair: pum.RepairPowerUp(gameObject); break;
            case Effect.Boost: pum.BoostPowerUp(gameObject); break;
            case Effect.Explosion: pum.ExplosionPowerUp(gameObject); break;
            case Effect.Strength: pum.StrengthPowerUp(gameObject); break;
        }
    }
}
