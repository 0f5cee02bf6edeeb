/// <summary>
/// Two states of a guide quest: ready, or cleared with its reward still to take.
/// </summary>
public enum GuideQuestSubState
{
    READY,
    CLEAR_AND_NEED_REWARD,
}
