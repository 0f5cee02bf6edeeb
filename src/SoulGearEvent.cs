/// <summary>
/// Soul gear events; SoulGearGUI redraws its parts on any of them.
/// </summary>
public enum SoulGearEvent
{
    SummonSoulGear,
    PutSoulGearOnServer,
    PutSoulGearOffServer,
    SuccessGradeUp,
    FailGradeUp,
    SkipTutorial,
}
