/// <summary>
/// Where the lobby goes once the loading scene after a dungeon has finished.
/// </summary>
public enum DungeonResultNextType
{
    GuideQuestMenu,
}
