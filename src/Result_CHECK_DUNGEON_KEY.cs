//==================================================================//
/// Result Packet :: CHECK_DUNGEON_KEY
/// 던전 키 확인 (이어하기)
//==================================================================//

public class Result_CHECK_DUNGEON_KEY : ResultPacket
{
    /// <summary>
    /// Passed to GameApp.RestoreGameStage when the saved stage is restored.
    /// </summary>
    public bool use_reborn;
}
