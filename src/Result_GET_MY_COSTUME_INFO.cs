//==================================================================//
/// Result Packet :: GET_MY_COSTUME_INFO
/// 내 코스튬
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_COSTUME_INFO : ResultPacket
{
    /// <summary>
    /// The lord's costumes, each as a CostumeInfo; the PVP visit result uses CostumeInfo_forFriend
    /// instead.
    /// </summary>
    public List<CostumeInfo> costumes;
}
