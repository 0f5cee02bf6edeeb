using System;
using System.Collections.Generic;

/// <summary>
/// The guild raid of the player: the raid list reply, whether the run in progress is a practice,
/// today's best score, and the heroes lent to the raid per day of the week with their saved
/// equipment.
/// </summary>
public class GuildRaidManager
{
    public static GuildRaidManager instance = new GuildRaidManager();

    /// <summary>
    /// The last guild raid list reply, as the raid windows read it.
    /// </summary>
    public Result_GET_MAIN_RAID_GUILD guildRaidList;

    /// <summary>
    /// True while the run in progress is a practice: its result keeps the stored score.
    /// </summary>
    public bool isPracticeMode;

    /// <summary>
    /// The player's best guild raid score today.
    /// </summary>
    public int myScore;

    /// <summary>
    /// The week of the guild raid the key check of a restored run sends.
    /// </summary>
    public int weekCount;

    /// <summary>
    /// The heroes lent per day, and the mercenary setting as the server last sent it (the setting
    /// request sends one back).
    /// </summary>
    public GuildRaidMercenaryInfo guildRaidMercenaryInfo = new GuildRaidMercenaryInfo();
    public GuildRaidHiredSoldierInfo guildRaidHiredSoldierInfo;

    /// <summary>
    /// The saved equipment of each day's hero, indexed by DayOfWeek; UpdateGuildRaidMercenary
    /// keeps one (possibly empty) list per day.
    /// </summary>
    public List<List<HiredSoldierEquip>> savedEquipmentDatas = new List<List<HiredSoldierEquip>>();

    /// <summary>
    /// Today's hero (-1 when none is lent today) and its saved equipment, as
    /// UpdateGuildRaidMercenary last worked them out.
    /// </summary>
    public long todayMercenaryId = Global.INVALID_VALUE;
    public List<HiredSoldierEquip> todayMercenaryEquipments = new List<HiredSoldierEquip>();

    public GuildRaidManager()
    {
        FillSavedEquipmentDays();
    }

    public void SetGuildRaidList(Result_GET_MAIN_RAID_GUILD resultPacket)
    {
        guildRaidList = resultPacket;
        weekCount = resultPacket.week_count;
        myScore = resultPacket.my_score;
    }

    public void SetTodayGuildRaidScore(int score)
    {
        myScore = score;
    }

    /// <summary>
    /// Keeps the mercenary setting the server sent (a null one is not kept).
    /// </summary>
    public void SetGuildRaidMercenaryInfo(GuildRaidHiredSoldierInfo hiredSoldierInfo)
    {
        if (hiredSoldierInfo == null)
            return;

        guildRaidHiredSoldierInfo = hiredSoldierInfo;
        for (int i = 0; hiredSoldierInfo.crs_idx_list != null && i < hiredSoldierInfo.crs_idx_list.Length; i++)
            guildRaidMercenaryInfo.SetGuildRaidMercenaryIDAtDay((System.DayOfWeek)i, hiredSoldierInfo.crs_idx_list[i]);
    }

    /// <summary>
    /// After the heroes or the saved decks changed: one list of saved equipment per day again
    /// (days the reply left out, or a null deck, get an empty one), then today's hero and its
    /// equipment (today by the game's time zone).
    /// </summary>
    public void UpdateGuildRaidMercenary()
    {
        FillSavedEquipmentDays();

        DayOfWeek today = UtilFunc.GetUtcNow().AddMinutes(-UtilFunc.GetGameTimeZoneOffset()).DayOfWeek;
        todayMercenaryId = guildRaidMercenaryInfo.GetGuildRaidMercenaryIDAtDay(today);
        todayMercenaryEquipments = savedEquipmentDatas[(int)today];
    }

    private void FillSavedEquipmentDays()
    {
        if (savedEquipmentDatas == null)
        {
            savedEquipmentDatas = new List<List<HiredSoldierEquip>>();
        }

        for (int i = 0; i < savedEquipmentDatas.Count; i++)
        {
            if (savedEquipmentDatas[i] == null)
                savedEquipmentDatas[i] = new List<HiredSoldierEquip>();
        }

        while (savedEquipmentDatas.Count < GuildRaidMercenaryInfo.DayCount)
        {
            savedEquipmentDatas.Add(new List<HiredSoldierEquip>());
        }
    }
}
