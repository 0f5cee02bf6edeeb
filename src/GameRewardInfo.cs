/// <summary>
/// Dungeon reward of a run (game_reward in the start and result replies).
/// </summary>
public class GameRewardInfo
{
    public string dg_code;
    public bool has_daily_reward;
}
