/// <summary>
/// One step of the guide quest (GuideQuestManager.CurrentQuestSub): its table row and how far
/// the player is with it. IsChecked is set once the player opened the quest window for this step,
/// which turns off the new mark on the quest button.
/// </summary>
public class GuideQuestSub
{
    public int questId;
    public int questSubId;
    public LobbyQuestSub questSubTable;
    public GuideQuestSubState state;
    public bool IsChecked;
}
