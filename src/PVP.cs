/*
 * Declares the request packets the client builds for the arena, team presets, the nightmare tower,
 * the world boss raid, achievement, activity and online events, riddles and TOG dungeons, followed
 * by plain data classes for lord, creature, equipment, battle history, ranking, mail, event and
 * shop records. Each packet class sets its command string in its constructor, so creating an
 * instance selects the request, and the caller then fills the public payload fields. The data
 * classes have no behaviour beyond a few constructors that set defaults. Many numeric fields start
 * at -1 and strings at string.Empty, so an unassigned value can be told apart from a real zero or
 * a null.
 */
using System.Collections.Generic;

// PVP
public class Packet_ARENA_SET_ATTACK_TEAM : PacketAuth
{
    /// <summary>
    /// All three payload fields start empty: both arrays are null and the combat value is 0. Under
    /// the listed ranges, the highest index is 24, so an array laid out that way needs 25 elements,
    /// and index 0 falls in no group.
    /// </summary>
    public long[] attack_teams = null;  // index 1~4 : 공 , index 5~8 : 수 , 9~12 : 지 , 13~16 : 화 , 17~20 : 광 , 21~24 : 암
    public int def_arena_force = 0;     // 방어팀 전투력
    public long[] defence_teams = null;  // index 1~4 : 공 , index 5~8 : 수 , 9~12 : 지 , 13~16 : 화 , 17~20 : 광 , 21~24 : 암

    /// <summary>
    /// Only the command string is set here, and the payload is left to the caller. Every packet
    /// constructor below follows this pattern, and most strings repeat the class name after the
    /// Packet_ prefix.
    /// </summary>
    public Packet_ARENA_SET_ATTACK_TEAM()
    {
        CMD = "ARENA_SET_ATTACK_TEAM";
    }
}

public class Packet_ARENA_GET_ATTACK_TEAM : PacketAuth
{
    /// <summary>
    /// Declares no fields of its own, so the command string alone distinguishes this request.
    /// </summary>
    public Packet_ARENA_GET_ATTACK_TEAM()
    {
        CMD = "ARENA_GET_ATTACK_TEAM";
    }
}

public class Packet_ARENA_WEEK_REWARD : PacketAuth
{
    public Packet_ARENA_WEEK_REWARD()
    {
        CMD = "ARENA_WEEK_REWARD";
    }
}
// PVP

public class Packet_GET_SIDE_MENU_CONTROL : PacketAuth
{
    public Packet_GET_SIDE_MENU_CONTROL()
    {
        CMD = "GET_SIDE_MENU_CONTROL";
    }
}

public class Packet_GET_RECOMMEND_EQUIPMENTS : PacketAuth
{
    public Packet_GET_RECOMMEND_EQUIPMENTS()
    {
        CMD = "GET_RECOMMEND_EQUIPMENTS";
    }
}

public class Packet_SET_PRESET_INFO : PacketAuth
{
    /// <summary>
    /// preset_no has no initializer, so it stays 0 unless the caller assigns it.
    /// </summary>
    public short preset_no;
    public long[] preset_team = null;  // index 1~4 : 공 , index 5~8 : 수 , 9~12 : 지 , 13~16 : 화 , 17~20 : 광 , 21~24 : 암

    public Packet_SET_PRESET_INFO()
    {
        CMD = "SET_PRESET_INFO";
    }
}

public class Packet_GET_PRESET_INFO : PacketAuth
{
    public Packet_GET_PRESET_INFO()
    {
        CMD = "GET_PRESET_INFO";
    }
}

public class Packet_APPLY_PRESET_INFO : PacketAuth
{
    /// <summary>
    /// Names both a team slot and a preset number, whereas the two PVP variants below take only
    /// preset_no. Both fields default to 0.
    /// </summary>
    public short attack_team_slot_no;
    public short preset_no;

    public Packet_APPLY_PRESET_INFO()
    {
        CMD = "APPLY_PRESET_INFO";
    }
}

public class Packet_APPLY_PRESET_INFO_PVP : PacketAuth
{
    public short preset_no;
    /// <summary>
    /// Only the PVP variant sends a combat value alongside the preset number; the defense variant
    /// carries preset_no alone.
    /// </summary>
    public int combat_force = 0;
    public Packet_APPLY_PRESET_INFO_PVP()
    {
        CMD = "APPLY_PRESET_INFO_PVP";
    }
}
public class Packet_APPLY_PRESET_INFO_PVP_DEFENSE : PacketAuth
{
    public short preset_no;
    public Packet_APPLY_PRESET_INFO_PVP_DEFENSE()
    {
        CMD = "APPLY_PRESET_INFO_PVP_DEFENSE";
    }
}
public class Packet_SET_PRESET_NAME : PacketAuth
{
    public short preset_no;
    /// <summary>
    /// Nothing in this class checks the length, so the limit must be kept by whoever assigns the
    /// field.
    /// </summary>
    public string preset_name = null; //  20자 이내 

    public Packet_SET_PRESET_NAME()
    {
        CMD = "SET_PRESET_NAME";
    }
}

//악몽의 탑
public class Packet_NIGHTMARE_CHECK_DUNGEON_KEY : PacketAuth
{
    /// <summary>
    /// The same dg_code and dungeon_key pair appears in the world boss and TOG key-check packets
    /// further down.
    /// </summary>
    public string dg_code = null;
    public int dungeon_key = 0;

    public Packet_NIGHTMARE_CHECK_DUNGEON_KEY()
    {
        CMD = "NIGHTMARE_CHECK_DUNGEON_KEY";
    }
}

public class Packet_NIGHTMARE_CLEAR_LIST : PacketAuth
{
    public Packet_NIGHTMARE_CLEAR_LIST()
    {
        CMD = "NIGHTMARE_CLEAR_LIST";
    }
}

/// <summary>
/// Extends Packet_GAME_RESULT_BASE instead of PacketAuth directly, so its fields are sent on top of
/// whatever that base declares.
/// </summary>
public class Packet_NIGHTMARE_RESULT_GAME : Packet_GAME_RESULT_BASE
{
    public bool is_win = false;
    public bool is_clear_sub = false;
    public int score_bonus = 0;

    public string replay_data = null;

    public Packet_NIGHTMARE_RESULT_GAME()
    {
        CMD = "NIGHTMARE_RESULT_GAME";
        // Both flags already start false from their initializers; reassigning them keeps a fresh
        // result at not-won with no sub clear.
        is_win = false;
        is_clear_sub = false;
    }
}

public class Packet_NIGHTMARE_START_GAME : PacketAuth
{
    public bool req_recommend_friend = false; //추천 동료 요청 여부
    /// <summary>
    /// The first start request sends only the dungeon code and the recommend flag; the second
    /// request below adds the key, the combat value and the team.
    /// </summary>
    public string dg_code = null;

    public Packet_NIGHTMARE_START_GAME()
    {
        CMD = "NIGHTMARE_START_GAME";
    }
}

public class Packet_NIGHTMARE_START_GAME_2ND : PacketAuth
{
    public long friend_idx = 0;
    public string dg_code = null;
    public int dg_key = 0;
    public int combat_force = 0;
    /// <summary>
    /// This team is a List&lt;long&gt;, unlike the long[] team fields elsewhere in this file, and
    /// it stays null until assigned.
    /// </summary>
    public List<long> attack_team = null;

    public Packet_NIGHTMARE_START_GAME_2ND()
    {
        CMD = "NIGHTMARE_START_GAME_2ND";
    }
}
//악몽의 탑


//세계수 레이드,월드보스
public class Packet_WORLDBOSS_GET_MY_INFO : PacketAuth
{
    public Packet_WORLDBOSS_GET_MY_INFO()
    {
        CMD = "WORLDBOSS_GET_MY_INFO";
    }
}

public class Packet_WORLDBOSS_GET_ATTACK_TEAM : PacketAuth
{
    public Packet_WORLDBOSS_GET_ATTACK_TEAM()
    {
        CMD = "WORLDBOSS_GET_ATTACK_TEAM";
    }
}

public class Packet_WORLDBOSS_SET_ATTACK_TEAM : PacketAuth
{
    /// <summary>
    /// Unlike the arena and preset arrays, this team array has no documented index layout.
    /// </summary>
    public long[] worldboss_attack_team = null;

    public Packet_WORLDBOSS_SET_ATTACK_TEAM()
    {
        CMD = "WORLDBOSS_SET_ATTACK_TEAM";
    }
}

public class Packet_WORLDBOSS_GET_BOSS : PacketAuth
{
    /// <summary>
    /// Most world boss requests carry cycle_no, defaulting to 0. GET_MY_INFO, GET_ATTACK_TEAM,
    /// SET_ATTACK_TEAM, GET_TROPHY and the four preset packets do not.
    /// </summary>
    public int cycle_no = 0;

    public Packet_WORLDBOSS_GET_BOSS()
    {
        CMD = "WORLDBOSS_GET_BOSS";
    }
}

public class Packet_WORLDBOSS_GET_EVENT : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_GET_EVENT()
    {
        CMD = "WORLDBOSS_GET_EVENT";
    }
}

public class Packet_WORLDBOSS_RESULT_EVENT : PacketAuth
{
    public int cycle_no = 0;
    /// <summary>
    /// Identifies one event within a cycle, so both numbers are sent together.
    /// </summary>
    public int event_no = 0;

    public Packet_WORLDBOSS_RESULT_EVENT()
    {
        CMD = "WORLDBOSS_RESULT_EVENT";
    }
}

public class Packet_WORLDBOSS_CHECK_DUNGEON_KEY : PacketAuth
{
    public int cycle_no = 0;
    public string dg_code = null;
    public int dungeon_key = 0;

    public Packet_WORLDBOSS_CHECK_DUNGEON_KEY()
    {
        CMD = "WORLDBOSS_CHECK_DUNGEON_KEY";
    }
}

/// <summary>
/// Derives from PacketAuth, while the nightmare, riddle and TOG results derive from
/// Packet_GAME_RESULT_BASE, so every field of this result is declared here.
/// </summary>
public class Packet_WORLDBOSS_RESULT_GAME : PacketAuth
{
    public int cycle_no = 0;
    public bool is_win = false;
    public int dungeon_key = 0;
    public string dg_code = null;
    /// <summary>
    /// score is a long while score_bonus is an int, so the two differ in range.
    /// </summary>
    public long score = 0;
    public int ship_hp = 0;
    public int score_bonus = 0;

    public string replay_data = null;

    public Packet_WORLDBOSS_RESULT_GAME()
    {
        CMD = "WORLDBOSS_RESULT_GAME";
        // Reassigns the false already set by the initializer, so a new result reads as not won.
        is_win = false;
    }
}

public class Packet_WORLDBOSS_START_GAME : PacketAuth
{
    public int cycle_no = 0;
    public string dg_code = null;

    public Packet_WORLDBOSS_START_GAME()
    {
        CMD = "WORLDBOSS_START_GAME";
    }
}

public class Packet_WORLDBOSS_RESULT_ROWING : PacketAuth
{
    public int cycle_no = 0;
    public bool is_success = false;
    /// <summary>
    /// Sent with is_success, which the constructor resets to false.
    /// </summary>
    public int rowing_distance = 0;

    public Packet_WORLDBOSS_RESULT_ROWING()
    {
        CMD = "WORLDBOSS_RESULT_ROWING";
        is_success = false;
    }
}

public class Packet_WORLDBOSS_RESULT_CONTRIBUTION : PacketAuth
{
    public int cycle_no = 0;
    /// <summary>
    /// The contribution is named by a string code instead of a number.
    /// </summary>
    public string contribution_code = null;

    public Packet_WORLDBOSS_RESULT_CONTRIBUTION()
    {
        CMD = "WORLDBOSS_RESULT_CONTRIBUTION";
    }
}

//세계수 레이드, 기함 강화
public class Packet_WORLDBOSS_RESULT_REPAIR : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_RESULT_REPAIR()
    {
        CMD = "WORLDBOSS_RESULT_REPAIR";
    }
}

public class Packet_WORLDBOSS_START_REPAIR : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_START_REPAIR()
    {
        CMD = "WORLDBOSS_START_REPAIR";
    }
}

public class Packet_WORLDBOSS_REPAIR_IMMEDIATELY : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_REPAIR_IMMEDIATELY()
    {
        CMD = "WORLDBOSS_REPAIR_IMMEDIATELY";
    }
}

public class Packet_WORLDBOSS_REVIVE_REPAIR : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_REVIVE_REPAIR()
    {
        CMD = "WORLDBOSS_REVIVE_REPAIR";
    }
}

public class Packet_WORLDBOSS_SHIP_SKILL_LEVELUP : PacketAuth
{
    public int cycle_no = 0;
    /// <summary>
    /// Has no initializer; the constructor sets it to 1, so a new request targets position 1 unless
    /// the caller changes it.
    /// </summary>
    public int skill_pos;

    public Packet_WORLDBOSS_SHIP_SKILL_LEVELUP()
    {
        CMD = "WORLDBOSS_SHIP_SKILL_LEVELUP";
        skill_pos = 1;
    }
}

public class Packet_REQ_BUFF_EVENT : PacketAuth
{
    /// <summary>
    /// This is the only payload field, and it defaults to 0.
    /// </summary>
    public int idx = 0;

    public Packet_REQ_BUFF_EVENT()
    {
        // The command string differs from the class name, so a search by class name will not find
        // this command.
        CMD = "EVENT_BUFF_INFO";
    }
}

public class Packet_WORLDBOSS_SHIP_PART_LEVELUP : PacketAuth
{
    public int cycle_no = 0;
    public int part_pos; //무장 위치(1~5)

    public Packet_WORLDBOSS_SHIP_PART_LEVELUP()
    {
        CMD = "WORLDBOSS_SHIP_PART_LEVELUP";
        // Starts at 1, the low end of the range noted on the field.
        part_pos = 1;
    }
}

//세계수 레이드, 구조 활동
public class Packet_WORLDBOSS_REQUEST_RESCUE : PacketAuth
{
    /// <summary>
    /// The request, cancel and act rescue packets carry identical payloads, and only the command
    /// string tells them apart.
    /// </summary>
    public int cycle_no = 0;

    public Packet_WORLDBOSS_REQUEST_RESCUE()
    {
        CMD = "WORLDBOSS_REQUEST_RESCUE";
    }
}

public class Packet_WORLDBOSS_CANCEL_RESCUE : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_CANCEL_RESCUE()
    {
        CMD = "WORLDBOSS_CANCEL_RESCUE";
    }
}

public class Packet_WORLDBOSS_ACT_RESCUE : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_ACT_RESCUE()
    {
        CMD = "WORLDBOSS_ACT_RESCUE";
    }
}

//세계수 레이드, 순위
public class Packet_WORLDBOSS_GET_RANK : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_GET_RANK()
    {
        CMD = "WORLDBOSS_GET_RANK";
    }
}

//세계수 레이드, 보상
public class Packet_WORLDBOSS_GET_TROPHY : PacketAuth
{
    public Packet_WORLDBOSS_GET_TROPHY()
    {
        CMD = "WORLDBOSS_GET_TROPHY";
    }
}

//세계수 레이드, 보상
public class Packet_WORLDBOSS_GET_REWARD : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_GET_REWARD()
    {
        CMD = "WORLDBOSS_GET_REWARD";
    }
}

//세계수 레이드, 장기항해 레벨 강화
public class Packet_WORLDBOSS_REQUEST_VOYAGE_FULL : PacketAuth
{
    public int cycle_no = 0;

    public Packet_WORLDBOSS_REQUEST_VOYAGE_FULL()
    {
        CMD = "WORLDBOSS_REQUEST_VOYAGE_FULL";
    }
}

//세계수 공습, 멀티 프리셋
public class Packet_WORLDBOSS_PRESET_INFO_SET : PacketAuth
{
    /// <summary>
    /// Mirrors Packet_SET_PRESET_INFO field for field, under a different command string.
    /// </summary>
    public short preset_no;
    public long[] preset_team = null;  // index 1~4 : 공 , index 5~8 : 수 , 9~12 : 지 , 13~16 : 화 , 17~20 : 광 , 21~24 : 암

    public Packet_WORLDBOSS_PRESET_INFO_SET()
    {
        CMD = "WORLDBOSS_PRESET_INFO_SET";
    }
}

public class Packet_WORLDBOSS_PRESET_INFO_GET : PacketAuth
{
    public Packet_WORLDBOSS_PRESET_INFO_GET()
    {
        CMD = "WORLDBOSS_PRESET_INFO_GET";
    }
}

public class Packet_WORLDBOSS_PRESET_INFO_APPLY : PacketAuth
{
    /// <summary>
    /// Takes only the preset number, with no slot field like the one in APPLY_PRESET_INFO.
    /// </summary>
    public short preset_no;

    public Packet_WORLDBOSS_PRESET_INFO_APPLY()
    {
        CMD = "WORLDBOSS_PRESET_INFO_APPLY";
    }
}
public class Packet_WORLDBOSS_PRESET_NAME_SET : PacketAuth
{
    public short preset_no;
    public string preset_name = null; //  20자 이내 

    public Packet_WORLDBOSS_PRESET_NAME_SET()
    {
        CMD = "WORLDBOSS_PRESET_NAME_SET";
    }
}
//세계수 레이드,월드보스

public class Packet_REQ_ACHIEVE_EVENT_LIST : PacketAuth
{
    public Packet_REQ_ACHIEVE_EVENT_LIST()
    {
        CMD = "REQ_ACHIEVE_EVENT_LIST";
    }
}

public class Packet_REQ_ACHIEVE_EVENT_REWARD : PacketAuth
{
    public int event_id = 0;
    /// <summary>
    /// A reward is named by event_id plus eacv_code here, while the daily activity reward below
    /// sends eacv_code alone.
    /// </summary>
    public string eacv_code = null;

    public Packet_REQ_ACHIEVE_EVENT_REWARD()
    {
        CMD = "REQ_ACHIEVE_EVENT_REWARD";
    }
}

public class Packet_REQ_ACHIEVE_EVENT_REWARD_FINAL : PacketAuth
{
    public int event_id = 0;
    /// <summary>
    /// FINAL and SET_CHOICE send the same two fields, so only the command string separates them.
    /// reward_choice defaults to 0.
    /// </summary>
    public int reward_choice = 0;

    public Packet_REQ_ACHIEVE_EVENT_REWARD_FINAL()
    {
        CMD = "REQ_ACHIEVE_EVENT_REWARD_FINAL";
    }
}

public class Packet_REQ_ACHIEVE_EVENT_SET_CHOICE : PacketAuth
{
    public int event_id = 0;
    public int reward_choice = 0;

    public Packet_REQ_ACHIEVE_EVENT_SET_CHOICE()
    {
        CMD = "REQ_ACHIEVE_EVENT_SET_CHOICE";
    }
}

public class Packet_REQ_ACHIEVE_EVENT_GET_CHOICE : PacketAuth
{
    /// <summary>
    /// Reading the choice needs only the event id.
    /// </summary>
    public int event_id = 0;

    public Packet_REQ_ACHIEVE_EVENT_GET_CHOICE()
    {
        CMD = "REQ_ACHIEVE_EVENT_GET_CHOICE";
    }
}

public class Packet_GET_DAILY_ACTIVITIES_LIST : PacketAuth
{
    public Packet_GET_DAILY_ACTIVITIES_LIST()
    {
        CMD = "GET_DAILY_ACTIVITIES_LIST";
    }
}

public class Packet_REQ_ACTIVITY_EVENT_REWARD : PacketAuth
{
    public string eacv_code = null;

    public Packet_REQ_ACTIVITY_EVENT_REWARD()
    {
        CMD = "REQ_ACTIVITY_EVENT_REWARD";
    }
}

public class Packet_REQ_ONLINE_EVENT_DATA : PacketAuth
{
    public Packet_REQ_ONLINE_EVENT_DATA()
    {
        CMD = "REQ_ONLINE_EVENT_DATA";
    }
}

public class Packet_REQ_ONLINE_EVENT_REWARD : PacketAuth
{
    /// <summary>
    /// The only payload field, defaulting to 0.
    /// </summary>
    public int req_condition = 0;

    public Packet_REQ_ONLINE_EVENT_REWARD()
    {
        CMD = "REQ_ONLINE_EVENT_REWARD";
    }
}

public class Packet_GET_BINGO_VIEW : PacketAuth
{
    public int event_id = 0;

    public Packet_GET_BINGO_VIEW()
    {
        CMD = "GET_BINGO_VIEW";
    }
}

/// <summary>
/// Builds on Packet_START_GAME and adds mail_idx. The command string is shorter than the class
/// name.
/// </summary>
public class Packet_REQ_RIDDLE_START_GAME : Packet_START_GAME
{
    public long mail_idx = 0;

    public Packet_REQ_RIDDLE_START_GAME()
    {
        CMD = "RIDDLE_START";
    }
}

public class Packet_REQ_RIDDLE_START_GAME_2ND : Packet_START_GAME_2ND
{
    /// <summary>
    /// Adds active_slot and mail_idx to the fields of Packet_START_GAME_2ND, and both default to 0.
    /// </summary>
    public int active_slot = 0;
    public long mail_idx = 0;

    public Packet_REQ_RIDDLE_START_GAME_2ND()
    {
        CMD = "RIDDLE_START_2ND";
    }
}

public class Packet_REQ_RIDDLE_GAME_RESULT : Packet_GAME_RESULT_BASE
{
    public bool is_win = false;
    /// <summary>
    /// Unlike the nightmare and TOG results, this result has no is_clear_sub flag.
    /// </summary>
    public int score_bonus = 0;

    public string replay_data = null;

    public Packet_REQ_RIDDLE_GAME_RESULT()
    {
        CMD = "RIDDLE_RESULT";
    }
}

public class Packet_TOG_CHECK_DUNGEON_KEY : PacketAuth
{
    public string dg_code = null;
    public int dungeon_key = 0;

    public Packet_TOG_CHECK_DUNGEON_KEY()
    {
        CMD = "TOG_CHECK_DUNGEON_KEY";
    }
}

/// <summary>
/// Adds no fields, so the whole payload comes from Packet_START_GAME.
/// </summary>
public class Packet_TOG_START_GAME : Packet_START_GAME
{
    public Packet_TOG_START_GAME()
    {
        CMD = "TOG_START_GAME";
    }
}

public class Packet_TOG_START_GAME_2ND : Packet_START_GAME_2ND
{
    /// <summary>
    /// Adds no fields, so the whole payload comes from Packet_START_GAME_2ND.
    /// </summary>
    public Packet_TOG_START_GAME_2ND()
    {
        CMD = "TOG_START_GAME_2ND";
    }
}

public class Packet_TOG_RESULT_GAME : Packet_GAME_RESULT_BASE
{
    public bool is_win = false;
    public bool is_clear_sub = false;
    public int score_bonus = 0;

    public string replay_data = null;

    public Packet_TOG_RESULT_GAME()
    {
        CMD = "TOG_RESULT_GAME";
        // Reassigns both flags to false, matching their initializers.
        is_win = false;
        is_clear_sub = false;
    }
}

/// <summary>
/// Relies entirely on the Packet_SWEEP base for its payload.
/// </summary>
public class Packet_TOG_SWEEP_GAME : Packet_SWEEP
{
    public Packet_TOG_SWEEP_GAME()
    {
        CMD = "TOG_SWEEP_GAME";
    }
}

/// <summary>
/// This is the only class here that uses auto-properties instead of public fields. The explicit
/// empty constructor keeps a parameterless way to create it.
/// </summary>
public class LoginResult
{
    public LoginResult() { }

    public long lord_idx { get; set; }
    public string access_code { get; set; }
}

public class LordInfo
{
    /// <summary>
    /// Numeric fields start at -1 so that a field never assigned differs from a zero value. gender
    /// and lord_level have no initializer and start at 0.
    /// </summary>
    public long lord_idx = -1;
    public string nick_name = string.Empty;
    public byte gender;
    public int gold = -1;
    public int cash_gold = -1;
    public int jewelry = -1;
    public int cash_jewelry = -1;
    public int friendship_point = -1;
    public int manastone = -1;
    public int coin = -1;
    public int lord_level;
    /// <summary>
    /// ex_level is a short, unlike the int counters around it.
    /// </summary>
    public short ex_level = -1;
    public int experience = -1;
    public int friend_max = -1;
    public int monster_max = -1;
    public int equipment_max = -1;
    public int rune_max = -1;
    public int max_stamina = -1;
    public int stamina = -1;
    public int stamina_time = -1;

    public int nightmare_stamina = -1;
    public int nightmare_stamina_max = -1;

    public int bt_lord_point = -1;
    public int ut_lord_point = -1;

    public int bt_buy_left_count = -1;
    public int ut_buy_left_count = -1;

    public int mastery_reset_count = -1;
    public int lord_gauge = -1;

    public int preset_max = -1;
}

public class UpdateLordInfo
{
    /// <summary>
    /// This update type holds lord_level in a byte, so it can carry only 0 to 255, whereas LordInfo
    /// uses an int.
    /// </summary>
    public byte lord_level;
    public int gold = -1;
    public int jewelry = -1;
    public int experience = -1;
    public int max_stamina = -1;
    public int stamina = -1;
    public int bt_lord_point = -1;
    public int ut_lord_point = -1;
}
public class PotentialInfo
{
    public long idx;
    public int pt_no;
    public int pt_code;
    public int pt_phase;
    public int pt_level;
}

public class PotentialMultiInfo
{
    public long idx;
    public long crs_idx;
    public int pt_no;
    public int pt_phase;
    public int pt_level;

    /// <summary>
    /// Ten numbered code fields sit side by side instead of in a collection, so code that reads
    /// them must name each one.
    /// </summary>
    public int pt_code1;
    public int pt_code2;
    public int pt_code3;
    public int pt_code4;
    public int pt_code5;
    public int pt_code6;
    public int pt_code7;
    public int pt_code8;
    public int pt_code9;
    public int pt_code10;

    /// <summary>
    /// A bool with no initializer, so it starts false.
    /// </summary>
    public bool is_update;


}



public class EquipOptionInfo
{
    public long ropt_idx;
    public string ropt_code;
}

public class CreatureInfo
{
    public long crs_idx = -1;
    public string crs_code = string.Empty;
    /// <summary>
    /// crs_level, grade and passive_level are bytes, limited to 0 to 255.
    /// </summary>
    public byte crs_level;
    public byte grade;
    public int experience = -1;
    public byte passive_level;

    /// <summary>
    /// The four skill levels start at 1 instead of 0 or -1.
    /// </summary>
    public int skill_level_01 = 1;
    public int skill_level_02 = 1;
    public int skill_level_03 = 1;
    public int skill_level_04 = 1;

    public float mastery;

    /// <summary>
    /// Stays null until assigned, so readers must handle a creature with no list.
    /// </summary>
    public List<PotentialInfo> potentials;
}

public class CreatrureLevelMaxInfo
{
    public long crs_idx;
    public string crs_code;
    public int level_max;
}

public class MonsterInfo

{
    public long mon_idx;
    public string mon_code;
    public int mon_level;
}

public class MasteryInfo
{
    public long mastery_idx;
    public string mastery_code;
    public int now_grade_cnt;
}

public class GetCreatureIdx
{
    /// <summary>
    /// Pairs an error code with the index it returns; GetEquipmentIdx and GetCreatureExp follow the
    /// same shape.
    /// </summary>
    public ErrorCodes ERROR;
    public long crs_idx;
}

public class GetEquipmentIdx
{
    public ErrorCodes ERROR;
    public long equip_idx;
}


public class GetCreatureExp
{
    public ErrorCodes ERROR;
    public int now_level;
    public int now_exp;
    public long crs_idx;
}

public class LordInfo_forResult
{
    /// <summary>
    /// None of these fields has an initializer, so unassigned values read as 0 instead of -1.
    /// </summary>
    public int now_gold;
    public int now_manastone;
    public int now_exp;
    public int now_level;

    public int bt_lord_point;
    public int ut_lord_point;

    public int max_stamina;
    public int now_stamina;
    public int left_stamina_time;
}

public class FirstClearReward_forResult
{
    public bool is_first_clear;

    /// <summary>
    /// Reward amounts start at -1 and reward objects at null, so an absent reward differs from a
    /// zero amount.
    /// </summary>
    public int reward_gold = -1;
    public int reward_jewelry = -1;
    public int reward_manastone = -1;
    public int reward_lord_exp = -1;

    public CreatureInfo reward_creature;
    public EquipmentInfo reward_equipment;
    public MonsterInfo reward_monster;
    public ItemInfo reward_item;
    public GachaInfo reward_gacha;
    public GachaSetInfo reward_gacha_set;
    public GeneInfo reward_gene;
    public RuneInfo reward_rune;
    public EquipSelector reward_equip_selector;
    public CostumeInfo reward_costume;
    /// <summary>
    /// Also starts at -1, like the amounts above.
    /// </summary>
    public int recruit_type = -1;
}

public class FirstRewardSimple
{
    /// <summary>
    /// Each simple reward is a type number, a code, a count and an index.
    /// </summary>
    public int res_type;
    public string code;
    public int count;
    public long idx;
}

public class LordFriend
{
    public long list_idx;
    public long friend_idx;
    public string friend_nick;
    public int lord_level;
    public string line;
    public System.DateTime last_play_date;//접속 시간 정보 남김

    public HiredInfo hired_soldier;     // 대여한 용병 정보    
}

public class ClearStageInfo
{
    public string dg_code;
    public int score_type;
    public int score;
    public int clear_cnt;

    public ClearStageInfo() { }

    /// <summary>
    /// Formats the number as uppercase hexadecimal with no padding: 255 becomes "FF" and 4096
    /// becomes "1000". The same number passed to the string constructor as "4096" would therefore
    /// be stored differently.
    /// </summary>
    public ClearStageInfo(int dg_code)
    {
        this.dg_code = dg_code.ToString("X");
        // Both constructors start the score type at TURN_CNT with score and clear count at zero.
        score_type = (int)eLORD.STAGE_CLEAR_TYPE.TURN_CNT;
        score = 0;
        clear_cnt = 0;
    }

    public ClearStageInfo(string dg_code)
    {
        // Stores the string exactly as given, with no conversion.
        this.dg_code = dg_code;
        score_type = (int)eLORD.STAGE_CLEAR_TYPE.TURN_CNT;
        score = 0;
        clear_cnt = 0;
    }
}

public class EquipmentInfo
{
    /// <summary>
    /// Both indices start at -1 and options stays null until assigned; RuneInfo below uses the same
    /// layout.
    /// </summary>
    public long equip_idx = -1;
    public long crs_idx = -1;
    public string equip_code = string.Empty;
    public int max_enchant_cnt;
    public int enchant_cnt;
    public short belong_count;
    public List<string> options;
    public byte is_lock; //장비 잠금 관련
}

public class RuneInfo
{
    public long rune_idx = -1;
    public long crs_idx = -1;
    public string rune_code = string.Empty;
    public int max_enchant_cnt;
    public int enchant_cnt;
    public short belong_count;
    public List<string> options;
    public byte is_lock; //룬 잠금 관련
}

/// <summary>
/// Adds nothing to CreatureInfo. The equipment, rune, costume and soul gear _forFriend types each
/// add only a crs_code string.
/// </summary>
public class CreatureInfo_forFriend : CreatureInfo
{
}

public class EquipmentInfo_forFriend : EquipmentInfo
{
    public string crs_code = string.Empty;
}

public class RuneInfo_forFriend : RuneInfo
{
    public string crs_code = string.Empty;
}

public class CostumeInfo_forFriend : CostumeInfo
{
    public string crs_code = string.Empty;
}

public class SoulGearInfo_forFriend : SoulGearInfo
{
    public string crs_code = string.Empty;
}

public class ReqOpenMastery
{
    public string open_code = string.Empty;
    public int count;

    public ReqOpenMastery() { }
    /// <summary>
    /// Fills both fields in one call; the parameterless constructor leaves count at 0 and the code
    /// empty.
    /// </summary>
    public ReqOpenMastery(string code, int cnt)
    {
        open_code = code;
        count = cnt;
    }
}

public class ErrorInfo
{
    public ErrorCodes ERROR;
}


public class ReadSubStoryInfo
{
    public int ss_code;
    public bool recv_reward;
}

public class EventTable
{
    public int idx;
    public string region_code;
    public string dungeon_code;
    public int control_type;
    /// <summary>
    /// Date and time are held in separate DateTime fields for both the start and the end.
    /// </summary>
    public System.DateTime start_date;
    public System.DateTime start_time;
    public System.DateTime end_date;
    public System.DateTime end_time;

    /// <summary>
    /// One flag for each weekday, all false unless set.
    /// </summary>
    public bool monday;
    public bool tuesday;
    public bool wednesday;
    public bool thursday;
    public bool friday;
    public bool saturday;
    public bool sunday;

    /// <summary>
    /// Rate multipliers are floats and default to 0.
    /// </summary>
    public float main_crs_exp_rate;
    public float main_gold_rate;
    public float main_lord_exp_rate;
    public float main_gene_rate;
    public float main_manastone_rate;
    public float cost_stamina_rate;
    public string tooltip;
}

public class CoinEventTable
{
    public int idx;
    public string region_code;
    public int control_type;
    public System.DateTime start_date;
    public System.DateTime start_time;
    public System.DateTime end_date;
    public System.DateTime end_time;

    /// <summary>
    /// The coin name is an array of strings, whereas the sprite is a single string.
    /// </summary>
    public string[] coin_name;
    public string coin_sprite;

    public string tooltip;
}

public class Mail
{

    public long mail_idx;
    public long from_idx;
    public string from_nick;

    public MailKind m_kind;
    public MailSendType m_type;
    public string m_value;
    public int item_type;

    /// <summary>
    /// Nine numbered value strings start empty instead of null, so they can be read without a null
    /// check.
    /// </summary>
    public string item_value_01 = string.Empty;
    public string item_value_02 = string.Empty;
    public string item_value_03 = string.Empty;
    public string item_value_04 = string.Empty;
    public string item_value_05 = string.Empty;
    public string item_value_06 = string.Empty;
    public string item_value_07 = string.Empty;
    public string item_value_08 = string.Empty;
    public string item_value_09 = string.Empty;

    public System.DateTime expire_date;
}

public class ExpeditionFriendMercenary
{
    /// <summary>
    /// Pairs a full CreatureInfo with an index number.
    /// </summary>
    public CreatureInfo creatureInfo;
    public int index;
}

public class ExpeditionGroupInfo
{
    public long ex_idx;
    public int artifact_type = 0; // 함선 교체 활동에서 사용되는 함선 타입
    public byte ex_slot;
    public string region_code;
    public int ex_time;

    public long my_crs_idx = 0;
    public string my_crs_code;
    public int my_crs_level;
    public int my_crs_grade;

    /// <summary>
    /// Two friend slots use the suffixes _1 and _2, and each friend index starts at 0.
    /// </summary>
    public long friend_idx_1 = 0;
    public string crs_code_1; // 용병 프로필
    public int crs_level_1;
    public int crs_grade_1;

    public long friend_idx_2 = 0;
    public string crs_code_2;
    public int crs_level_2;
    public int crs_grade_2;

    public int left_seconds;// 파견 남은 시간
}

public class RankingList
{
    public int ranking_num;
    public long lord_idx;
    public int pvp_point;
    public string nick_name;
    public int lord_level;
    /// <summary>
    /// Ranking entries embed honour, costume and soul gear records directly instead of referring to
    /// them by index.
    /// </summary>
    public HonourInfo honour_info;
    public CostumeInfo costume_info;
    public List<SoulGearInfo> soulgear_info;
    public string grade_code;
}

public class HonourInfo
{
    public long crs_idx;
    public string crs_code;
    public byte crs_level;
    public byte grade;

    /// <summary>
    /// Sets the same defaults as HistoryCreatureInfo: index -1, empty code, and zero level and
    /// grade.
    /// </summary>
    public HonourInfo()
    {
        crs_idx = -1;
        crs_code = string.Empty;
        crs_level = 0;
        grade = 0;
    }
}

public class HistoryCreatureInfo
{
    public long crs_idx;
    public string crs_code;
    public byte crs_level;
    public byte grade;

    public HistoryCreatureInfo()
    {
        crs_idx = -1;
        crs_code = string.Empty;
        crs_level = 0;
        grade = 0;
    }
}

public class HistoryInfo
{
    public long my_lord_idx;
    public bool is_attack;    //내가 공격자인지

    public bool is_revenge;
    public bool is_win;

    /// <summary>
    /// score_gap is a separate int from opp_score.
    /// </summary>
    public int score_gap;

    public long opp_lord_idx;
    public string opp_nick_name;
    public int opp_score;

    public System.DateTime matching_date;
    public int week_count;

    /// <summary>
    /// The creature, costume and soul gear lists come in parallel my and opp pairs, all null until
    /// assigned.
    /// </summary>
    public List<HistoryCreatureInfoSimple> my_crs;
    public List<CostumeInfo_forFriend> my_cos;
    public List<HistoryCreatureInfoSimple> opp_crs;
    public List<CostumeInfo_forFriend> opp_cos;

    //함선
    public List<SoulGearInfo_forFriend> my_soulgear;
    public List<SoulGearInfo_forFriend> opp_soulgear;
}

public class HistoryCreatureInfoSimple
{
    public long i;
    public string c;
    public byte l;
    public byte g;

    /// <summary>
    /// Gives every field a value, so a fresh instance has no null string: -1, an empty string, 0
    /// and 0.
    /// </summary>
    public HistoryCreatureInfoSimple()
    {
        i = -1;
        c = string.Empty;
        l = 0;
        g = 0;
    }
}

public class MatchingLordInfo
{
    public long opp_lord_idx;
    public string nick_name;
    public int level;
    public int honour_point;
    public bool is_clear;

    /// <summary>
    /// Holds both costumes and all_costumes, and both soulgears and all_soulgears, as separate
    /// lists.
    /// </summary>
    public List<CreatureInfo> creatures;
    public List<EquipmentInfo_forFriend> equipments;
    public List<CostumeInfo_forFriend> costumes;
    public List<RuneInfo_forFriend> runes;
    public List<MasteryInfo> lord_mastery;
    public List<CostumeInfo_forFriend> all_costumes;

    //함선 정보
    public List<SoulGearInfo> soulgears;
    public List<SoulGearInfo> all_soulgears;

    public string grade_code;
}

public class PvPResultRewardInfo
{
    /// <summary>
    /// Each reward value is a plain int, and the item is named by code with a count.
    /// </summary>
    public int gold;
    public int jewelry;
    public int manastone;
    public int stamina;
    public string item_code;
    public int item_count;
}

public class ServerInfo
{
    /// <summary>
    /// The strings start empty and the port starts at 0.
    /// </summary>
    public string server_type = string.Empty;
    public string server_ip = string.Empty;
    public int server_port;
}

public class ShopInfo
{
    public int idx;
    public string shop_code;
    /// <summary>
    /// Several small numeric fields are shorts instead of ints, which limits them to -32768 through
    /// 32767.
    /// </summary>
    public short shop_kind;
    public string numbering;
    public int item_count;
    public int item_count_bonus;

    public string package_code;
    public string package_group_code;

    public short item_category;
    public string item_code;
    public short first_bonus;
    public short gacha_weight_no;
    /// <summary>
    /// Two gacha weight shorts sit side by side, a pattern ShopContentsInfo repeats.
    /// </summary>
    public short gacha_weight_10;
    /// <summary>
    /// Each price currency has its own field, and any that is unset stays 0.
    /// </summary>
    public int price_cash;
    public int price_cash_sale;
    public int price_jewelry;
    public int price_friendship_point;
    public int price_coin;
    public int price_gold;
    public string price_item_code;
    public int price_item_count;
    public string tab_pos; //숫자+","+줄바꿈 기능을 위해 string으로 변경
    public string display_image;
    public string display_order;
    public string shop_open;
    public float discount_rate;
    public int frame;
    public int icon_tag;
    public short sell_country;
    public short limit_type;
    public short limit_max;
    public short limit_hide;
    public short tab_id;


    //다국어 텍스트
    public string[] shop_name;
    public string[] shop_desc;
    /// <summary>
    /// The registration date is a DateTime and price_id an int, both unset by default.
    /// </summary>
    public System.DateTime reg_date;
    public int price_id;
}

public class ShopRewardMileage
{
    public int idx;

    public int reward_code;
    public int price_item_cnt;
    public int reward_res_type;
    /// <summary>
    /// Four numbered reward value strings follow the same numbered pattern as Mail.
    /// </summary>
    public string reward_value_01;
    public string reward_value_02;
    public string reward_value_03;
    public string reward_value_04;


    public string icon_image;

    /// <summary>
    /// Name and description are string arrays, like those in ShopInfo.
    /// </summary>
    public string[] shop_name;
    public string[] shop_desc;
}

public class ShopMileage
{
    public int idx;

    public string shop_code;
    public int item_count;
}

public class ShopContentsInfo
{
    public int idx;
    public string shop_code;
    public byte shop_content;
    public int event_code; // 연계된 이벤트 ID
    public short item_category;
    public string item_code;
    public int item_count;
    public int item_value;
    public short gacha_weight_no;
    public short gacha_weight_10;
    public string price_code;
    public int price_count;
    /// <summary>
    /// tab_pos and display_order are bytes here, while ShopInfo keeps the same names as strings.
    /// </summary>
    public byte tab_pos;
    public string display_image;
    public byte display_order;
    public short frame;
    public short limit_type;
    public short limit_max;

    public short main_shop_code;
    public short tab_id;

    public string[] shop_name;
    public string[] shop_desc;
}

public class ShopPackageInfo
{
    public int idx;
    /// <summary>
    /// shop_code is an array here, while the other shop types hold a single string.
    /// </summary>
    public string[] shop_code;
    public System.DateTime reg_date;
    public string package_code; // 상품 ID
    public string package_img; // 상품 이미지
    /// <summary>
    /// package_img_2nd is an int, while package_img is a string.
    /// </summary>
    public int package_img_2nd; // 상품 이미지
    public short main_num;
    public short sub_num;
}

public class ShopPackagePopup
{
    public int idx;
    /// <summary>
    /// A jagged array, so each inner description array can have its own length, unlike the flat
    /// title arrays below.
    /// </summary>
    public string[][] popup_desc;
    public string[] popup_title;
    public string[] button_title;
    public short popup_id;
    public short package_group_id;
    public short popup_type;
    public short purchaselimit_check;
    public short group_purchase_limit;
    public short package_purchase_limit;
    public short event_button;
    public string event_button_icon;
    public string group_color;
    public string group_img;

    /// <summary>
    /// The order is kept as a string instead of a number.
    /// </summary>
    public string package_order;
}
