/// <summary>
/// Lord-side enums named as eLORD.X.
/// </summary>
public static class eLORD
{
    /// <summary>
    /// How a stage's clear score is counted (ClearStageInfo.score_type); a record that was never
    /// cleared uses TURN_CNT.
    /// </summary>
    public enum STAGE_CLEAR_TYPE
    {
        TURN_CNT,
    }
}
