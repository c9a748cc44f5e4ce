/*
 * Keeps a serialized list of all missions, restores or picks an active mission at Start, and
 * counts destroyed opponents toward active DestroyOpponents missions until they complete. All
 * progress is stored in PlayerPrefs under keys made of VehicleList's prefix, a fixed tag and the
 * mission id. The active and completed keys hold an index, and the opponent key holds a running
 * count. Start restores a stored active mission or, if none is found, activates a random one.
 * UpdateActiveMissions is then called with each amount and marks missions complete once their
 * count reaches opponentNum.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings and runtime flags for one mission. MissionManager reads or writes only missionId,
/// isActive, isCompleted, missionType, opponentNum and currentOpponentNum.
/// </summary>
[System.Serializable]
public class GameMission
{
    public string missionId;
    public bool isActive;
    public string name;
    public string desc;
    public bool isCompleted;
    public Type missionType;
    public int realOpponentIndex;
    public int opponentNum;
    public int currentOpponentNum;
    public int cashToCollect;
    public int collectItemPrefab;
    public int itemsNum;
    public float timeToBeat;
    public enum Type
    {
        DestroyOpponents,
        CollectCash,
        CollectItem,
        BeatTime
    }
}
public class MissionManager : MonoBehaviour
{
    private static MissionManager _Instance;

    /// <summary>
    /// The manager is found with FindObjectOfType on first access and then cached. It is null while
    /// no MissionManager exists in the loaded scenes.
    /// </summary>
    public static MissionManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<MissionManager>();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Entries are the same GameMission objects as in allMissions, so flag changes show up in both
    /// lists.
    /// </summary>
    public List<GameMission> activeMissions = new List<GameMission>();
    public List<GameMission> allMissions = new List<GameMission>();

    // Start is called before the first frame update
    void Start()
    {
        // Restoring comes first, so a random mission is only picked when no stored active mission
        // was restored.
        FindActiveMissions();
        if (activeMissions.Count == 0)
        {
            ActivateRandomMission();
        }
    }

    private void ActivateRandomMission()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Count - 1.
        // With an empty allMissions it returns 0, and the indexing below throws.
        int missionIndex = GetRandomMissionIndex();
        allMissions[missionIndex].isActive = true;
        activeMissions.Add(allMissions[missionIndex]);
        // Saves the allMissions index under the mission's active key so FindActiveMissions can
        // restore it in a later session.
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "isActiveMission_" +
            allMissions[missionIndex].missionId, missionIndex);
    }

    private void FindActiveMissions()
    {
        int count = 0;
        foreach(GameMission gm in allMissions)
        {
            // Returns once one mission has been restored, so at most one active mission is loaded.
            if (count > 0) { return; }

            if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() +
                "isActiveMission_" + gm.missionId) &&
                !PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() +
                "isCompletedMission_" + gm.missionId))
            {
                count = count + 1;
                // The mission is picked by the stored value, not by the loop position; the value
                // is the allMissions index saved at activation.
                int missionIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() +
                    "isActiveMission_" + gm.missionId);
                allMissions[missionIndex].isActive = true;
                // A missing opponent key reads as 0, so progress restarts from zero.
                allMissions[missionIndex].currentOpponentNum = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() +
                    "currentOpponentNumInMission_" + gm.missionId);
                activeMissions.Add(allMissions[missionIndex]);
            }
        }
    }

    private void FindCompletedMissions()
    {
        int count = 0;
        foreach (GameMission gm in allMissions)
        {
            if (count > 0) { return; }

            if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() +
                "isActiveMission_" + gm.missionId) &&
                PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() +
                "isCompletedMission_" + gm.missionId))
            {
                count = count + 1;
                int missionIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() +
                    "isCompletedMission_" + gm.missionId);
                activeMissions.Add(allMissions[missionIndex]);
            }
        }
    }

    private void CompleteActiveMission(int missionIndex)
    {
        // missionIndex here is an index into activeMissions, not allMissions.
        GameMission gm = activeMissions[missionIndex];
        if (!gm.isCompleted && gm.isActive)
        {
            gm.isActive = false;
            gm.isCompleted = true;

            // The completed key stores this activeMissions index, whereas
            // CompleteActiveMissionsByType stores the allMissions index.
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "isCompletedMission_"
                + gm.missionId, missionIndex);

            // FindActiveMissions already skips missions that have a completed key; deleting the
            // active key also takes the mission out of its first check.
            PlayerPrefs.DeleteKey(VehicleList.Instance.getPrefsPrefix() + "isActiveMission_"
                + gm.missionId);
        }
    }

    /// <summary>
    /// Completes each given mission that is still active and not yet completed, saving its
    /// allMissions position and removing its active key.
    /// </summary>
    private void CompleteActiveMissionsByType(List<GameMission> gms)
    {
        foreach (GameMission gm in gms)
        {
            int count = 0;
            int missionIndex = 0;
            // Finds the allMissions position by a linear search on missionId; if no id matches,
            // the index stays 0.
            foreach (GameMission gmAll in allMissions)
            {
                if (gm.missionId == gmAll.missionId)
                {
                    missionIndex = count;
                    break;
                }
                count = count + 1;
            }
            // Missions that are already completed are skipped, so calling this again does not
            // rewrite their keys.
            if (!gm.isCompleted && gm.isActive)
            {
                gm.isActive = false;
                gm.isCompleted = true;

                PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "isCompletedMission_"
                    + gm.missionId, missionIndex);

                PlayerPrefs.DeleteKey(VehicleList.Instance.getPrefsPrefix() + "isActiveMission_"
                    + gm.missionId);
            }
        }
    }

    private int GetRandomMissionIndex()
    {
        return Random.Range(0, allMissions.Count);
    }

    public void SetActiveMissionById(int id = 999)
    {
        int missionIndex = id;

        // The id is used directly as the allMissions index, so a value outside 0 to Count - 1
        // throws. An already active mission is added to activeMissions a second time.
        allMissions[missionIndex].isActive = true;
        activeMissions.Add(allMissions[missionIndex]);
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "isActiveMission_" +
            allMissions[missionIndex].missionId, missionIndex);
    }

    /// <summary>
    /// Filters activeMissions when active is true, otherwise allMissions, by missionType. Always
    /// returns a new list, which is empty if nothing matches.
    /// </summary>
    public List<GameMission> GetMissionsByType(GameMission.Type type, bool active)
    {
        List<GameMission> gms = new List<GameMission>();
        if (active)
        {
            foreach (GameMission gm in activeMissions)
            {
                if (gm.missionType == type)
                {
                    gms.Add(gm);
                }
            }
        }
        else
        {
            foreach (GameMission gm in allMissions)
            {
                if (gm.missionType == type)
                {
                    gms.Add(gm);
                }
            }
        }
        return gms;
    }

    /// <summary>
    /// Only DestroyOpponents is counted; other types are ignored. A mission whose count reaches
    /// its opponentNum is completed.
    /// </summary>
    public void UpdateActiveMissions(GameMission.Type type, int amount)
    {
        if (type == GameMission.Type.DestroyOpponents)
        {
            List<GameMission> gms = GetMissionsByType(type, true);
            foreach (GameMission gm in gms)
            {
                // The count is taken from PlayerPrefs rather than from currentOpponentNum. For
                // example, a stored 2 plus an amount of 1 gives 3, which is written to both the
                // mission and PlayerPrefs.
                int numOfOpponentsSincePrefs = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() +
                    "currentOpponentNumInMission_" + gm.missionId);
                int currentOpponentsNum = gm.currentOpponentNum = numOfOpponentsSincePrefs + amount;
                PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() +
                    "currentOpponentNumInMission_" + gm.missionId, currentOpponentsNum);
            }
            // Missions whose count reached opponentNum are completed. With opponentNum 3, the
            // count of 3 above completes the mission, while 2 would not.
            CompleteActiveMissionsByType(gms.FindAll(gm => gm.currentOpponentNum >= gm.opponentNum));
        }
    }
}
