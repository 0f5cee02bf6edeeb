using System.Collections.Generic;

/// <summary>
/// The lord (the player's own character): level, mastery points, lord gauge and costume.
/// LordUserManager fills the values the server sends in LordInfo.
/// </summary>
public class LordData
{
    /// <summary>
    /// Creature table row of the lord (the table has one lord).
    /// </summary>
    public const int LordCreatureId = 0x300101;

    public long lordID = -1;
    public byte gender;
    public int lordLevel;
    /// <summary>
    /// Level beyond the lord's maximum level (ex_level).
    /// </summary>
    public int exLevel;
    public int exp;
    /// <summary>
    /// Mastery points: battle (bt_lord_point) and support/utility (ut_lord_point).
    /// </summary>
    public int battlePoint;
    public int supportPoint;
    /// <summary>
    /// Mastery points of each kind the lord may still buy (bt_buy_left_count, ut_buy_left_count);
    /// at most 50 of each can be bought.
    /// </summary>
    public int enablePurchaseBattlePoint;
    public int enablePurchaseUtilPoint;
    public int masteryResetCount;
    public int lordGauge;

    /// <summary>
    /// Creature table row of the lord (LordCreatureId), set with the first lord info.
    /// </summary>
    public CreatureData creatureData;
    public LordMasteryPower lordMasteryPower = new LordMasteryPower();

    /// <summary>
    /// Costume the lord wears (null for none) and the lord costumes owned.
    /// </summary>
    public CostumeData costumeData;
    public List<CostumeData> retentionCostumes = new List<CostumeData>();

    /// <summary>
    /// Illustration of the lord, named by the creature icon.
    /// </summary>
    public string illustName { get { return creatureData != null ? creatureData.creatureIcon : string.Empty; } }

    public void SetLordGauge(int gauge)
    {
        lordGauge = gauge;
    }

    public void SetCostume(CostumeData costume)
    {
        costumeData = costume;
    }

    public void AddRetentionCostumes(CostumeData costume)
    {
        if (costume == null || retentionCostumes.Contains(costume))
            return;

        retentionCostumes.Add(costume);
    }
}
