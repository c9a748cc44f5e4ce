using UnityEngine;

/// <summary>
/// Keeps a saved running total per achievement type and reports each achievement of that type as
/// a percentage of its goal through Social.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    private static AchievementsManager _Instance;

    public static AchievementsManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<AchievementsManager>();
            }

            return _Instance;
        }
    }

    [System.Serializable]
    public class Achievement
    {
        public string type;
        public string id;
        public int goal;
    }

    public Achievement[] achievements;

    public void HandleAchievement(string type, int amount)
    {
        // A kill is reported without an amount and counts one; other types add their amount.
        int step = type == "Kills" ? 1 : amount;

        string key = VehicleList.Instance.getPrefsPrefix() + "achievement_" + type;
        int total = PlayerPrefs.GetInt(key) + step;
        PlayerPrefs.SetInt(key, total);

        foreach (Achievement a in achievements)
        {
            if (a.type == type && a.goal > 0)
            {
                double progress = Mathf.Min(100f, total * 100f / a.goal);
                Social.ReportProgress(a.id, progress, success => Debug.Log("Achievement " + a.id + ": " + progress + "% " + (success ? "reported" : "not reported")));
            }
        }
    }
}
