/// <summary>
/// Values shared by the whole game: the invalid-value rule and the ES2 identifiers of the data the
/// game keeps on the device.
/// </summary>
public static class Global
{
    /// <summary>
    /// "Nothing here": an unset id, index, depth or table value. Tables and the server use it too.
    /// </summary>
    public const int INVALID_VALUE = -1;

    /// <summary>
    /// The one slot that holds the last result packet sent, so that it can be sent again after a
    /// failure (each result sender overwrites it; a handled reply deletes it).
    /// </summary>
    public const string tagSave = "SaveData.txt?tag=save";

    /// <summary>
    /// Equipment a mercenary lost, kept until its reply has been handled.
    /// </summary>
    public const string tagGuildRaidMercenaryLostEquipment = "SaveData.txt?tag=guildRaidMercenaryLostEquipment";
    public const string tagMyMercenaryLostEquipment = "SaveData.txt?tag=myMercenaryLostEquipment";
    public const string tagPVPDefenseTeamLostEquipment = "SaveData.txt?tag=pvpDefenseTeamLostEquipment";

    // An int is invalid when it is negative: -1 (INVALID_VALUE) and the like. 0 is valid, it is
    // the first index and a real amount. A long is one of the server's indexes (of a hero, a
    // piece, a mail, a lord, a guild), which count from 1: 0 is an unused slot
    // (ExpeditionGroupInfo) and invalid too.

    public static bool IsValidValue(int value)
    {
        return value >= 0;
    }

    public static bool IsValidValue(long value)
    {
        return value > 0;
    }

    public static bool IsValidValue(float value)
    {
        return value >= 0f;
    }

    /// <summary>
    /// A text (a table's image name or code) is invalid when it is missing, empty or "-1".
    /// </summary>
    public static bool IsValidValue(string value)
    {
        return !string.IsNullOrEmpty(value) && value.Trim() != "-1";
    }

    public static bool IsInvalidValue(int value)
    {
        return !IsValidValue(value);
    }

    public static bool IsInvalidValue(long value)
    {
        return !IsValidValue(value);
    }

    public static bool IsInvalidValue(float value)
    {
        return !IsValidValue(value);
    }

    public static bool IsInvalidValue(string value)
    {
        return !IsValidValue(value);
    }
}
