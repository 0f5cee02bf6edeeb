/// <summary>
/// A row of the lobby guide quest table: one step of a guide quest. Title and descriptions are
/// string table ids; questMove01..03 are the menus the step can jump to (invalid when none).
/// </summary>
public class LobbyQuestSub
{
    public int num;
    public int questFlow;
    public int questTitle;
    public int questDesc;
    public int questDesc2;
    public int clearType;
    public int rewardShopId;
    public int questMove01;
    public int questMove02;
    public int questMove03;
}
