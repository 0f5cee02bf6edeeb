using System;
using UnityEngine;

/// <summary>
/// Counts down the server's timers once the lobby is entered (StartSchduling) and acts when one
/// runs out: the daily data update is asked for, the on-time event reward is asked for, and at
/// midnight (UTC) the daily achievements are marked for reset. The replies set the timers again.
/// A timer below 0 is not running. Times are in seconds and run in real time.
/// </summary>
public class GameScheduler : MonoBehaviour
{
    public static GameScheduler instance;

    public const float SecondsPerDay = 86400f;

    public float leftTimeToUpdateDailyData = -1f;
    public float leftTimeToMidnightInULT = -1f;
    public float leftTimeEvent = -1f;

    public bool isScheduling;

    private void Awake()
    {
        instance = this;
    }

    public void StartSchduling()
    {
        isScheduling = true;
    }

    /// <summary>
    /// Sets the midnight timer from the server's time (UTC) to the next midnight; a time not known
    /// (MinValue) leaves it as it is.
    /// </summary>
    public void SetLeftTimeToUTCMidnight(DateTime universalTime)
    {
        if (universalTime == DateTime.MinValue)
            return;

        DateTime nextMidnight = universalTime.Date.AddDays(1);
        leftTimeToMidnightInULT = (float)(nextMidnight - universalTime).TotalSeconds;
    }

    private void Update()
    {
        if (isScheduling == false)
            return;

        float deltaTime = Time.unscaledDeltaTime;

        if (RunDown(ref leftTimeToUpdateDailyData, deltaTime))
        {
            leftTimeToUpdateDailyData = -1f;
            NetworkManager.instance.SendDailyDataUpdate();
        }

        if (RunDown(ref leftTimeEvent, deltaTime))
        {
            leftTimeEvent = -1f;
            NetworkManager.instance.SendGetEventReward();
        }

        if (RunDown(ref leftTimeToMidnightInULT, deltaTime))
        {
            leftTimeToMidnightInULT += SecondsPerDay;
            AchievementManager.instance.isDailyAchieveReset = true;
        }
    }

    /// <summary>
    /// Runs a timer down; true on the frame it reaches 0.
    /// </summary>
    private static bool RunDown(ref float leftTime, float deltaTime)
    {
        if (leftTime < 0f)
            return false;

        leftTime -= deltaTime;
        if (leftTime > 0f)
            return false;

        leftTime = 0f;
        return true;
    }
}
