/// <summary>
/// One expedition under way (ExpeditionManager), made from the server's ExpeditionGroupInfo.
/// Member creature ids of 0 mean the slot is unused; endSecond is the GameRule.totalSecond at
/// which the expedition ends.
/// </summary>
public class ExpeditionInfo
{
    public long instanceId = -1;
    public byte slot;
    public int artifactType;
    public int regionId;
    public int expeditionTime;

    public long myCreatureInstanceId;
    public int myCreatureId;
    public int myCreatureLevel;
    public int myCreatureGrade;

    public long[] friendIds = new long[2];
    public int[] friendCreatureIds = new int[2];
    public int[] friendCreatureLevels = new int[2];
    public int[] friendCreatureGrades = new int[2];

    public double endSecond;

    public ExpeditionInfo(ExpeditionGroupInfo info)
    {
        Update(info);
    }

    /// <summary>
    /// Takes the server's values; left_seconds counts from when the record was sent, so the end
    /// is fixed against the game clock now. Codes are hex table codes.
    /// </summary>
    public void Update(ExpeditionGroupInfo info)
    {
        if (info == null)
            return;

        instanceId = info.ex_idx;
        slot = info.ex_slot;
        artifactType = info.artifact_type;
        regionId = ConvertCode(info.region_code);
        expeditionTime = info.ex_time;

        myCreatureInstanceId = info.my_crs_idx;
        myCreatureId = ConvertCode(info.my_crs_code);
        myCreatureLevel = info.my_crs_level;
        myCreatureGrade = info.my_crs_grade;

        friendIds[0] = info.friend_idx_1;
        friendCreatureIds[0] = ConvertCode(info.crs_code_1);
        friendCreatureLevels[0] = info.crs_level_1;
        friendCreatureGrades[0] = info.crs_grade_1;

        friendIds[1] = info.friend_idx_2;
        friendCreatureIds[1] = ConvertCode(info.crs_code_2);
        friendCreatureLevels[1] = info.crs_level_2;
        friendCreatureGrades[1] = info.crs_grade_2;

        endSecond = GameRule.totalSecond + info.left_seconds;
    }

    private static int ConvertCode(string code)
    {
        return string.IsNullOrEmpty(code) ? -1 : DataFunc.ConvertHexU32(code);
    }
}
