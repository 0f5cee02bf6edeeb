//==================================================================//
/// Result Packet :: GET_MY_MONSTER_INFO
/// 내 몬스터
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_MONSTER_INFO : ResultPacket
{
    /// <summary>
    /// The lord's monsters as MonsterInfo entries; READ_MAIL_ALL also returns a list of this type.
    /// </summary>
    public List<MonsterInfo> monsters;
}
