//==================================================================//
/// Result Packet :: GET_MAIL_INFO
/// 우편함 정보
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MAIL_INFO : ResultPacket
{
    public List<MailCount> mail_count_list;
    /// <summary>
    /// Mails that expired since the last check.
    /// </summary>
    public int mail_expire_count;
}
