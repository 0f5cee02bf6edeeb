using System.Collections.Generic;

/// <summary>
/// Mastery grades the lord reserves in the lord menu before learning them: each reserved grade
/// takes one point of its kind (battle or support points) until the reservation is learned
/// (ExcuteLearnMastery) or dropped (Init). currentMasteryType is the mastery tab being shown.
/// </summary>
public class LordMasteryUpgradeController
{
    public static LordMasteryUpgradeController instance = new LordMasteryUpgradeController();

    public LordMasteryType currentMasteryType = LordMasteryType.None;

    /// <summary>
    /// Grades reserved, by mastery code, on top of those learned.
    /// </summary>
    public Dictionary<int, int> reservedLevelUps = new Dictionary<int, int>();

    /// <summary>
    /// Starts afresh once the lord's masteries are known (login): no tab, nothing reserved.
    /// </summary>
    public void Create()
    {
        currentMasteryType = LordMasteryType.None;
        reservedLevelUps.Clear();
    }

    /// <summary>
    /// Drops every reserved grade; the tab stays.
    /// </summary>
    public void Init()
    {
        reservedLevelUps.Clear();
    }

    /// <summary>
    /// Reserves one more grade of a mastery: false when the mastery is unknown, would pass its
    /// highest grade, or no point of its kind is left.
    /// </summary>
    public bool ReserveLevelUp(int masteryCode)
    {
        LordData lordData = LordUserManager.instance.lordData;
        LordMasteryPower.Mastery mastery = lordData.lordMasteryPower.GetMastery(masteryCode);
        if (mastery == null || mastery.masteryType == LordMasteryType.None)
        {
            return false;
        }

        int reserved = GetReservedLevelUp(masteryCode);
        if (mastery.gradeCount + reserved >= mastery.maxGrade)
        {
            return false;
        }

        int points = mastery.masteryType == LordMasteryType.BattleMastery ? lordData.battlePoint : lordData.supportPoint;
        if (points - GetTotalReservedLevelUp(mastery.masteryType) <= 0)
        {
            return false;
        }

        reservedLevelUps[masteryCode] = reserved + 1;
        return true;
    }

    private int GetReservedLevelUp(int masteryCode)
    {
        int reserved;
        return reservedLevelUps.TryGetValue(masteryCode, out reserved) ? reserved : 0;
    }

    /// <summary>
    /// The grades reserved in masteries of a kind (None: of every kind), i.e. the points they
    /// take.
    /// </summary>
    public int GetTotalReservedLevelUp(LordMasteryType masteryType)
    {
        LordMasteryPower masteryPower = LordUserManager.instance.lordData.lordMasteryPower;
        int total = 0;
        foreach (KeyValuePair<int, int> reserved in reservedLevelUps)
        {
            LordMasteryPower.Mastery mastery = masteryPower.GetMastery(reserved.Key);
            if (mastery == null)
            {
                continue;
            }
            if (masteryType == LordMasteryType.None || mastery.masteryType == masteryType)
            {
                total += reserved.Value;
            }
        }
        return total;
    }

    /// <summary>
    /// Applies the server's answer to learning the masteries: the lord (points spent), the grades
    /// now learned; the reservation is then dropped and the mastery views told.
    /// </summary>
    public void ExcuteLearnMastery(LordInfo lordInfo, List<MasteryInfo> masteryInfos)
    {
        if (lordInfo != null)
        {
            LordFlag flag = LordUserManager.instance.UpdateServerData(lordInfo);
            EventGenerator.instance.UpdateLordInfo(flag, LordFlagParameter.None);
        }

        if (masteryInfos != null)
        {
            LordMasteryPower masteryPower = LordUserManager.instance.lordData.lordMasteryPower;
            foreach (MasteryInfo info in masteryInfos)
            {
                masteryPower.UpdateActiveMastery(info);
            }
        }

        Init();
        EventGenerator.instance.UpdateMasteryController(LordSkillMsteryEventType.Init);
    }
}
