//==================================================================//
/// Result Packet :: TOG_RESULT_GAME
//==================================================================//
using System.Collections.Generic;

public class Result_TOG_RESULT_GAME : Result_GAME_RESULT
{
    /// <summary>
    /// This is the only field added to Result_GAME_RESULT; it is null until assigned, so check it
    /// before iterating.
    /// </summary>
    public List<FirstRewardSimple> first_clear_reward_list;
    public Result_TOG_RESULT_GAME() { }
}
