//==================================================================//
/// Result Packet :: CLEAR_LOBBY_QUEST
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// A guide quest step cleared or its reward claimed: for a reward, the lord after it, what it gave
/// (the Result_SHOP_BUY goods), the rewards sent by mail and the step the player goes on to (as
/// GET_CLEAR_LOBBY_QUEST names a step).
/// </summary>
public class Result_CLEAR_LOBBY_QUEST : Result_SHOP_BUY
{
    public List<RewardObject> game_reward;
    public int next_quest_code = -1;
    public int next_quest_code_sub = -1;
    public int next_quest_state;
}
