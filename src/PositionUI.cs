/*
 * Shows the player's race place out of two, refreshed every 0.05 s once both sides are ready. The
 * place comes from comparing the player's last checkpoint with the opponent's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PositionUI : MonoBehaviour {

    Text positionLabel;

	// Use this for initialization
	void Start () {
        positionLabel = gameObject.GetComponentInChildren<Text>();

        // Under overrideMultiplayer no coroutine starts, and the label keeps its scene text.
        if (!GameManager.I.overrideMultiplayer) {
            StartCoroutine(SlowUpdate());
        }
        
    }

    IEnumerator SlowUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(.05f);
            if (GameManager.I.playerReady && GameManager.I.opponentReady)
            {
                var playerIndex = SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager>().lastSpotPassedIndex;
                var opponentIndex = GameManager.I.lastOpponentCheckpointIndex;
                string finalString = string.Empty;

                // A tie counts as first: both at checkpoint 3 shows 1 / 2.
                if (playerIndex >= opponentIndex)
                {
                    finalString = " 1 / 2 ";
                }
                else {
                    finalString = " 2 / 2 ";
                }

                positionLabel.text = "Position:" + finalString;
            }
        }
    }
}
