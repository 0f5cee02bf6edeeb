public enum GuideQuestState
{
    Start,
}
