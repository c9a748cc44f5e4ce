using UnityEngine;

/// <summary>
/// The round clock. timer counts while the round runs and is not paused; with a limit set
/// (timeToComplete above 0) the round ends once, as a fail, when no time is left.
/// </summary>
public class TimeManager : ALRORIOSingleton<TimeManager>
{
    public float timer;
    public float timeToComplete;
    public float left;
    public bool isGamePaused;

    private bool timeUpFired;

    void Update()
    {
        GameManager gm = GameManager.I;
        if (gm == null)
            return;

        if (gm.inGame && !isGamePaused)
        {
            timer += Time.deltaTime;
        }

        // A limit of 0 means the round has none, and left stays 0.
        if (timeToComplete > 0)
        {
            left = Mathf.Max(timeToComplete - timer, 0f);

            // Only a running round ends here; EndGame's arena branches pay the round out.
            if (left <= 0f && gm.inGame && !timeUpFired)
            {
                timeUpFired = true;
                gm.EndGame("Fail");
            }
        }
    }

    public float getTimePassed()
    {
        return timer;
    }
}
