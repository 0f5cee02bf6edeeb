/// <summary>
/// A row of the guide quest table (Tables/GuideQuestManager.json): one step of a guide quest, the
/// step's display row (table) and what clears it. table.clearType is the GuideQuestSubClearType
/// the step waits for (GuideQuestManager.ClearTypeDungeon for a dungeon clear,
/// GuideQuestManager.ClearTypeFinal for the final reward, -1 when only the server clears it).
/// clearValue is the target the action must be on (a creature, equipment, dungeon or story id;
/// -1 for any) and clearCount the least it must reach (grade, skill level, count).
/// </summary>
public class GuideQuestSubData
{
    public int questId;
    public int questSubId;
    public int clearValue = -1;
    public int clearCount;
    public LobbyQuestSub table;
}
