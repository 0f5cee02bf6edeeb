//==================================================================//
/// Result Packet :: GET_MAIL_LIST
/// 우편 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MAIL_LIST : ResultPacket
{
    /// <summary>
    /// The mails themselves, in the order the list holds them; GET_MAIL_INFO sends only counts.
    /// </summary>
    public List<Mail> mails;
}
