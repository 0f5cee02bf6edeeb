/// <summary>
/// One stage of the infinity dungeon schedule for a month, as the server sends it
/// (GET_INFINITY_LIST, system_infinity_stage). Codes are hex strings.
/// </summary>
public class InfinityStage
{
    public string dg_code;
    public string stage_id;
    public int stage_month;
    public int end_turn;
    public int extra_level;
    public int extra_skill_level;
    public int monster_first_turn;
}
