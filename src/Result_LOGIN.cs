//==================================================================//
/// Result Packet :: LOGIN
/// 로그인
//==================================================================//
using System;
using System.Collections.Generic;

public class Result_LOGIN : ResultPacket
{
    public long lord_idx;
    public string access_code;
    /// <summary>
    /// Server half of the session key (NetworkCrypt.MakeKey).
    /// </summary>
    public string server_code;
    /// <summary>
    /// With ERROR_RESTRICTION: a number is an offset into the exception strings, anything else is
    /// shown as sent.
    /// </summary>
    public string msg;
    public string nick_name;
    /// <summary>
    /// Account registration time.
    /// </summary>
    public DateTime reg_date;
    public DateTime last_play_date;
    /// <summary>
    /// 1 when a monthly purchase still has to be confirmed (PAY_START).
    /// </summary>
    public byte pay_start;
    public int user_permission;
    /// <summary>
    /// Monthly deliveries; read without a null check.
    /// </summary>
    public List<CooCooGift> delivery_list;
    public int attend_count;
    public int attend_accum_count;
    public List<AttendanceShort> attend_short_list;
    /// <summary>
    /// The time zone offset the server holds for the account (UtilFunc.GetUtcOffset units).
    /// </summary>
    public int zone_offset;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
