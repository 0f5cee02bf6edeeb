using System;
using System.Collections.Generic;

/// <summary>
/// Install-attribution tracking (MAT, Mobile App Tracking): the game measures a few milestones of
/// a user — account made, tutorial cleared, a story dungeon cleared. The tracking SDK is not part
/// of this build, so the measured events are kept here, in order, as the SDK would have sent them.
/// </summary>
public class MATManager
{
    public static MATManager instance = new MATManager();

    public enum MATMeasureType
    {
        Registration,
        TutorialComplete,
        ClearedDungeon_2_4,
    }

    /// <summary>
    /// One measured event: its SDK event name, the user it was measured for and, for a level
    /// milestone, the lord level reached (0 when the event has none).
    /// </summary>
    public class MeasuredEvent
    {
        public MATMeasureType measureType;
        public string eventName;
        public string userId;
        public int level;
        public DateTime measuredTime;
    }

    public List<MeasuredEvent> measuredEvents = new List<MeasuredEvent>();

    /// <summary>
    /// The SDK's event name of a milestone.
    /// </summary>
    public static string GetEventName(MATMeasureType measureType)
    {
        switch (measureType)
        {
            case MATMeasureType.Registration:
                return "registration";
            case MATMeasureType.TutorialComplete:
                return "tutorial_complete";
            case MATMeasureType.ClearedDungeon_2_4:
                return "cleared_dungeon_2_4";
        }
        return measureType.ToString();
    }

    /// <summary>
    /// Measures a milestone for the user; level is the lord level for a level milestone.
    /// </summary>
    public void MeasureEvent(MATMeasureType measureType, string userId, int level = 0)
    {
        MeasuredEvent measured = new MeasuredEvent();
        measured.measureType = measureType;
        measured.eventName = GetEventName(measureType);
        measured.userId = userId;
        measured.level = level;
        measured.measuredTime = DateTime.UtcNow;
        measuredEvents.Add(measured);
    }
}
