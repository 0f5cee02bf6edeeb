/*
 * Takes one battle history record from the server and keeps its fields under this side's names.
 * Each of the six team lists that is null becomes an empty list, so code reading either side can
 * loop without a null check.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One PVP match from the battle history, seen from this player's side.
/// </summary>
public class PVPBattleHistoryInfo
{
    public long myLordID;
    /// <summary>
    /// CategorizeDataByType files the match under attackHistories when true and under
    /// defenseHistories when false.
    /// </summary>
    public bool isAttack;
    public bool isRevenge;
    public bool isWin;
    public int scoreGap;

    public long oppLordID;
    public string oppNickName;
    public int oppScore;

    /// <summary>
    /// PVPBattleHistoryManager.Sort orders histories by this, newest first.
    /// </summary>
    public DateTime matchingDate;
    /// <summary>
    /// CategorizeDataByType compares this with the season it is asked for.
    /// </summary>
    public int weekCount;

    public List<HistoryCreatureInfoSimple> myCreatures;
    public List<CostumeInfo_forFriend> myCostumes;
    public List<SoulGearInfo_forFriend> mySoulGears;
    public List<HistoryCreatureInfoSimple> oppCreatures;
    public List<CostumeInfo_forFriend> oppCostumes;
    public List<SoulGearInfo_forFriend> oppSoulGears;

    public PVPBattleHistoryInfo(HistoryInfo info)
    {
        myLordID = info.my_lord_idx;
        isAttack = info.is_attack;
        isRevenge = info.is_revenge;
        isWin = info.is_win;
        scoreGap = info.score_gap;
        oppLordID = info.opp_lord_idx;
        oppNickName = info.opp_nick_name;
        oppScore = info.opp_score;
        matchingDate = info.matching_date;
        weekCount = info.week_count;
        myCreatures = info.my_crs ?? new List<HistoryCreatureInfoSimple>();
        myCostumes = info.my_cos ?? new List<CostumeInfo_forFriend>();
        mySoulGears = info.my_soulgear ?? new List<SoulGearInfo_forFriend>();
        oppCreatures = info.opp_crs ?? new List<HistoryCreatureInfoSimple>();
        oppCostumes = info.opp_cos ?? new List<CostumeInfo_forFriend>();
        oppSoulGears = info.opp_soulgear ?? new List<SoulGearInfo_forFriend>();
    }
}
