/*
 * Sends a round's score to the leaderboard for its game mode. Each of the five submit methods
 * passes its own Inspector-set ID and the score to GPGSActions.I. The methods check neither the ID
 * nor the score.
 */
using UnityEngine;

/// <summary>
/// Submits a round's score to its mode's leaderboard through GPGSActions.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    private static LeaderboardManager _Instance;

    public static LeaderboardManager Instance
    {
        get
        {
            // The result of the scene search is cached, so the search runs again only while the
            // field is null. FindObjectOfType gives null when no active LeaderboardManager exists,
            // and Instance then returns null.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<LeaderboardManager>();
            }

            return _Instance;
        }
    }

    /// <summary>
    /// Each ID is used exactly as set in the Inspector. An empty ID is passed on unchanged.
    /// </summary>
    [Header("Leaderboard IDs")]
    public string arenaLeaderboardID;
    public string warLeaderboardID;
    public string tankLeaderboardID;
    public string runLeaderboardID;
    public string mechLeaderboardID;

    public void SubmitScoreForArena(int score)
    {
        GPGSActions.I.SubmitScoreForLeaderboard(arenaLeaderboardID, score);
    }

    public void SubmitScoreForWar(int score)
    {
        GPGSActions.I.SubmitScoreForLeaderboard(warLeaderboardID, score);
    }

    public void SubmitScoreForTank(int score)
    {
        GPGSActions.I.SubmitScoreForLeaderboard(tankLeaderboardID, score);
    }

    public void SubmitScoreForRun(int score)
    {
        GPGSActions.I.SubmitScoreForLeaderboard(runLeaderboardID, score);
    }

    public void SubmitScoreForMech(int score)
    {
        GPGSActions.I.SubmitScoreForLeaderboard(mechLeaderboardID, score);
    }
}
