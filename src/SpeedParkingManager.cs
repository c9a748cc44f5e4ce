/*
 * At Start, caches the CheckpointManager found on the simulator's current active level object.
 */
using UnityEngine;

public class SpeedParkingManager : MonoBehaviour {

    CheckpointManager cm;

    void Start () {

        cm = SimulatorManager.I.currentActiveLevel.gameObject.GetComponent<CheckpointManager>();
	}
}
