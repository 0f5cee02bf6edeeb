//==================================================================//
/// Result Packet :: REQ_START_GAME_GUILD
/// 길드 레이드 시작
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Guild raid start in one step: the start is applied by OnStartGame2ndWithFriend, so it carries
/// the Result_START_GAME_2ND fields, plus the key of the first step.
/// </summary>
public class Result_REQ_START_GAME_GUILD : Result_START_GAME_2ND
{
    public int dungeon_key;
    /// <summary>
    /// When true the client records and sends replay data with the result.
    /// </summary>
    public bool replay;
    /// <summary>
    /// Bonus score limit of the raid.
    /// </summary>
    public int bonus_limit;
    /// <summary>
    /// rank is zero-based as sent.
    /// </summary>
    public List<GuildRaidMemberRankingList> rank_list;
    public DailyCountInfo daily_count;
    public LordInfo lord_info;
    public List<ItemInfo> item_list;
}
