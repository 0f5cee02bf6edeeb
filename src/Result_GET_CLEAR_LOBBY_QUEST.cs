//==================================================================//
/// Result Packet :: GET_CLEAR_LOBBY_QUEST
//==================================================================//

/// <summary>
/// The guide quest step the player is on (quest codes -1 when the guide quest is over) and its
/// state: 0 in progress, 1 cleared and waiting for its reward.
/// </summary>
public class Result_GET_CLEAR_LOBBY_QUEST : ResultPacket
{
    public int quest_code = -1;
    public int quest_code_sub = -1;
    public int quest_state;
}
