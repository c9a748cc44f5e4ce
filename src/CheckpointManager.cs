/*
 * Collects the level's checkpoints into an array: slot 0 holds the spawner's start position and
 * later slots hold LevelCheckpoints' children in order. It hides each child's marker renderer and
 * tracks how far the player has got.
 */
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{

    public Transform LevelCheckpoints;
    public Transform[] checkpoints;
    public int totalCheckPoints;
    public int lastSpotPassedIndex;

    public string leaderboardID;
    public Material checkpointMat;
    public Material checkpointMatAlt;

    // Use this for initialization
    void Start()
    {
        // Three children give an array of length 4 and totalCheckPoints 3. Each child needs a
        // MeshRenderer somewhere in its hierarchy.
        checkpoints = new Transform[LevelCheckpoints.childCount + 1];

        checkpoints[0] = SceneVehicleSpawner.Instance.startingPosition;

        int checkPointIndex = 1;
        foreach (Transform child in LevelCheckpoints)
        {
            checkpoints[checkPointIndex] = child.transform;
            checkpoints[checkPointIndex].gameObject.GetComponentInChildren<MeshRenderer>().enabled = false;
            checkPointIndex++;
        }
        totalCheckPoints = checkPointIndex - 1;
        lastSpotPassedIndex = 0;

    }

    public void UpdateCheckpointIndex()
    {
        // The index is capped at totalCheckPoints, so extra calls after the last checkpoint leave
        // it there.
        lastSpotPassedIndex++;
        if (lastSpotPassedIndex > totalCheckPoints)
            lastSpotPassedIndex = totalCheckPoints;
    }
}
