/// <summary>
/// States of the current guide quest step under the names the lord bar compares it with
/// (GuideQuestSub.state is a GuideQuestSubState): Start is a step under way.
/// </summary>
public static class GuideQuestState
{
    public const GuideQuestSubState Start = GuideQuestSubState.READY;
}
