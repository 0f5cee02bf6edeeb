/// <summary>
/// The guide process: after the player taps "go" on a guide quest step, the game leads the player
/// from the main lobby to the menu the step is done in. While it plays, popups that would cover
/// the way (the attendance popup) are held back. It ends when the step is cleared or another step
/// takes its place.
/// </summary>
public class GuideProcessManager
{
    public static GuideProcessManager instance = new GuideProcessManager();

    public bool isPlayingGuideProcess;

    /// <summary>
    /// The guide quest step being led to, and the menu it is done in.
    /// </summary>
    public int guideQuestSubId = -1;
    public MenuType targetMenu = MenuType.None;

    public void StartGuideProcess(int questSubId, MenuType menuType)
    {
        guideQuestSubId = questSubId;
        targetMenu = menuType;
        isPlayingGuideProcess = true;
    }

    public void EndGuideProcess()
    {
        guideQuestSubId = -1;
        targetMenu = MenuType.None;
        isPlayingGuideProcess = false;
    }
}
