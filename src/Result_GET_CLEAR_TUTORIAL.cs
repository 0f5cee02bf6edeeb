//==================================================================//
/// Result Packet :: GET_CLEAR_TUTORIAL
/// 완료한 튜토리얼
//==================================================================//
using System.Collections.Generic;

public class Result_GET_CLEAR_TUTORIAL : ResultPacket
{
    /// <summary>
    /// TutorialNumbering values as decimal strings.
    /// </summary>
    public List<string> clear_tutorials;
}
