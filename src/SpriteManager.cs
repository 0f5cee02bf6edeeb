/// <summary>
/// Makes the names of the sprites the windows show from the game's ids, types and table values.
/// There is no art here: a name is all a sprite is, and AtlasManager gives the atlas it lies in.
/// Table sprites (a sprite name written in a game table, e.g. a coin event's coinSpriteName) keep
/// their own name; every other sprite name is made from the type it shows.
/// </summary>
public class SpriteManager
{
    /// <summary>
    /// Whether a sprite name taken from a table names a sprite: empty and "-1" (the tables' "none",
    /// as TicketData.graphicPrefeb shows) do not.
    /// </summary>
    public static bool IsValidSpriteName(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
            return false;
        string name = spriteName.Trim();
        return name.Length > 0 && name != "-1";
    }

    /// <summary>
    /// The sprite a table value shows: the value itself, trimmed. When the value names no sprite,
    /// defaultSpriteName is used instead (empty: no sprite).
    /// </summary>
    public static string GetSpriteAsAtlasTableDisplay(string tableSpriteName, string defaultSpriteName = "")
    {
        if (IsValidSpriteName(tableSpriteName))
            return tableSpriteName.Trim();
        if (IsValidSpriteName(defaultSpriteName))
            return defaultSpriteName.Trim();
        return string.Empty;
    }

    /// <summary>
    /// The icon of a reward, price or currency: "Icon_&lt;type&gt;" (in the atlas
    /// AtlasManager.GetAtlasRewardType gives). The event coin is the running coin event's own table
    /// sprite; None shows nothing.
    /// </summary>
    public static string GetRewardType(RewardType rewardType)
    {
        rewardType = ToRewardIconType(rewardType);
        switch (rewardType)
        {
            case RewardType.None:
                return string.Empty;
            case RewardType.CoinEvent:
                return GetSpriteAsAtlasTableDisplay(EventManager.instance.coinEventSprite, string.Empty);
            default:
                return "Icon_" + rewardType;
        }
    }

    /// <summary>
    /// The small currency icon shown beside a price in the shop's message boxes: "Icon_Money_&lt;type&gt;",
    /// in the same atlas as the reward icon (callers pair it with GetAtlasRewardType). The event coin
    /// is the running coin event's table sprite; None shows nothing.
    /// </summary>
    public static string GetShopMoneyIconName(RewardType rewardType)
    {
        rewardType = ToRewardIconType(rewardType);
        switch (rewardType)
        {
            case RewardType.None:
                return string.Empty;
            case RewardType.CoinEvent:
                return GetSpriteAsAtlasTableDisplay(EventManager.instance.coinEventSprite, string.Empty);
            default:
                return "Icon_Money_" + rewardType;
        }
    }

    /// <summary>
    /// The upper-case JEWELRY, GOLD, MANASTONE and COIN are the currencies' string table keys; their
    /// icons are those of RedRuby, Gold, ManaStone and Coin.
    /// </summary>
    private static RewardType ToRewardIconType(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.JEWELRY: return RewardType.RedRuby;
            case RewardType.GOLD: return RewardType.Gold;
            case RewardType.MANASTONE: return RewardType.ManaStone;
            case RewardType.COIN: return RewardType.Coin;
            default: return rewardType;
        }
    }

    /// <summary>
    /// The clear grade mark of a dungeon: "Grade_&lt;grade&gt;"; None (not graded) shows nothing.
    /// </summary>
    public static string GetScoreGradeSprite(ScoreGradeType gradeType)
    {
        if (gradeType == ScoreGradeType.None)
            return string.Empty;
        return "Grade_" + gradeType;
    }

    /// <summary>
    /// The letter of a world boss score grade: "WorldBoss_Grade_&lt;grade&gt;". A grade whose name ends
    /// in "Plus" shows its letter here and the plus mark beside it
    /// (GetSpriteAsWorldBossScoreGradePlus). None shows nothing.
    /// </summary>
    public static string GetSpriteAsWorldBossScoreGrade(WorldBossScoreGradeType gradeType)
    {
        if (gradeType == WorldBossScoreGradeType.None)
            return string.Empty;
        string grade = gradeType.ToString();
        if (grade.EndsWith("Plus") && grade.Length > "Plus".Length)
            grade = grade.Substring(0, grade.Length - "Plus".Length);
        return "WorldBoss_Grade_" + grade;
    }

    /// <summary>
    /// The plus mark beside a world boss grade letter: "WorldBoss_Grade_Plus" for a grade whose name
    /// ends in "Plus", else nothing.
    /// </summary>
    public static string GetSpriteAsWorldBossScoreGradePlus(WorldBossScoreGradeType gradeType)
    {
        if (gradeType == WorldBossScoreGradeType.None)
            return string.Empty;
        string grade = gradeType.ToString();
        if (grade.EndsWith("Plus") && grade.Length > "Plus".Length)
            return "WorldBoss_Grade_Plus";
        return string.Empty;
    }

    /// <summary>
    /// The expedition ship of a level: "Expedition_Ship_&lt;level&gt;" (in the atlas "Expedition_Ship").
    /// </summary>
    public static string GetSpriteAsExpeditionLevel(int expeditionLevel)
    {
        return "Expedition_Ship_" + expeditionLevel;
    }

    /// <summary>
    /// The picture of a shop product: "ShopIcon_&lt;shopId&gt;" (in the atlas "ShopIcon"); no product
    /// shows nothing.
    /// </summary>
    public static string GetSpriteAsShopData(ShopData shopData)
    {
        if (shopData == null)
            return string.Empty;
        return "ShopIcon_" + shopData.shopId;
    }

    /// <summary>
    /// The icon of how a creature fights: "Icon_Combat_&lt;type&gt;"; None shows nothing.
    /// </summary>
    public static string GetCombatType(CombatType combatType)
    {
        if (combatType == CombatType.None)
            return string.Empty;
        return "Icon_Combat_" + combatType;
    }

    /// <summary>
    /// The icon of a creature's job: "Icon_Job_&lt;job&gt;"; None shows nothing.
    /// </summary>
    public static string GetJobType(JobType jobType)
    {
        if (jobType == JobType.None)
            return string.Empty;
        return "Icon_Job_" + jobType;
    }
}
