/// <summary>
/// The dimension break (차원 돌파): the player's team for it, kept on the device as the server
/// does not keep it; its stamina (potions and the time to the next reset); and the stage being
/// played with the opponent lord's team.
/// </summary>
public class DimensionBreakManager
{
    public static DimensionBreakManager instance = new DimensionBreakManager();

    /// <summary>
    /// The device file of the dimension break and the version of its layout: tag "format" holds
    /// the version, tag "myTeam" the team's slots. The first layout was the team's slots alone,
    /// as the file's untagged value.
    /// </summary>
    private const string FileName = "DimensionBreak.txt";
    private const int FileFormatVersion = 2;
    private const string FormatPath = FileName + "?tag=format";
    private const string MyTeamPath = FileName + "?tag=myTeam";

    /// <summary>
    /// One stage of the dimension break: its number and dungeon, and the lord met there with his
    /// team.
    /// </summary>
    public class DimensionStageInfo
    {
        public int stageNo = -1;
        public int dungeonId = -1;
        public long oppLordIdx = -1;
        public int oppCombatPower;
        public PVPOpponentTeam oppDimensionTeam = new PVPOpponentTeam();
    }

    /// <summary>
    /// The dimension break team is one PVP team.
    /// </summary>
    public TeamManager myDimensionTeam = new TeamManager(1, PVPManager.TeamMemberCount, PVPManager.TeamMemberCount);

    public DimensionStageInfo currentDimensionStageInfo = new DimensionStageInfo();

    /// <summary>
    /// Stamina potions left, and the GameRule.totalSecond of the next reset (-1 when not known).
    /// </summary>
    public int potionCount;
    public double resetSecond = -1;

    /// <summary>
    /// Seconds to the next stamina reset, 0 once it is due or when not known.
    /// </summary>
    public int leftResetSeconds
    {
        get
        {
            if (resetSecond < 0)
                return 0;
            double left = resetSecond - GameRule.totalSecond;
            return left > 0 ? (int)System.Math.Ceiling(left) : 0;
        }
    }

    /// <summary>
    /// Brings the device file to the current layout before anything reads it: a file of the first
    /// layout has its team moved under the "myTeam" tag; a file that cannot be read is dropped.
    /// </summary>
    public static void EnsureNewFileFormat()
    {
        if (ES2.Exists(FileName) == false)
            return;

        if (ES2.Exists(FormatPath) && ES2.Load<int>(FormatPath) == FileFormatVersion)
            return;

        long[] team = null;
        try
        {
            if (ES2.Exists(MyTeamPath))
                team = ES2.Load<long[]>(MyTeamPath);
            else
                team = ES2.Load<long[]>(FileName);
        }
        catch (System.Exception)
        {
            team = null;
        }

        ES2.Delete(FileName);
        if (team != null)
            ES2.Save(team, MyTeamPath);
        ES2.Save(FileFormatVersion, FormatPath);
    }

    /// <summary>
    /// At lobby entry: takes the team kept on the device, empties the slots of heroes no longer
    /// held, and forgets the stage of an earlier session.
    /// </summary>
    public void InitMyDimensionBreakInfo()
    {
        if (ES2.Exists(MyTeamPath))
            myDimensionTeam.SetMembers(ES2.Load<long[]>(MyTeamPath));

        for (int team = 0; team < myDimensionTeam.teamCount; team++)
        {
            for (int pos = 0; pos < myDimensionTeam.maxTeamMemberCount; pos++)
            {
                long instanceId = myDimensionTeam.GetMember(team, pos);
                if (Global.IsValidValue(instanceId) && InventoryCreatureManager.instance.GetItem(instanceId) == null)
                    myDimensionTeam.SetMember(team, pos, Global.INVALID_VALUE);
            }
        }

        currentDimensionStageInfo = new DimensionStageInfo();
        SaveMyDimensionTeam();
    }

    /// <summary>
    /// Keeps the team's slots on the device (the team window saves the team through it).
    /// </summary>
    public void SaveMyDimensionTeam()
    {
        ES2.Save(myDimensionTeam.members, MyTeamPath);
        ES2.Save(FileFormatVersion, FormatPath);
    }

    /// <summary>
    /// Takes the stamina the server sent: the potions left and the seconds to the next reset,
    /// counted from now.
    /// </summary>
    public void SetMyDimensionStaminaInfo(Result_UPDATE_RESET_COUNT info)
    {
        if (info == null)
            return;

        potionCount = info.potion_count > 0 ? info.potion_count : 0;
        resetSecond = Global.IsValidValue(info.left_seconds) ? GameRule.totalSecond + info.left_seconds : -1;
    }
}
