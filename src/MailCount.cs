using System;

/// <summary>
/// Mail count of one mail box, as the server sends it (GET_MAIL_INFO, mail_count_list).
/// expire_date is when the box's soonest mail expires (UTC).
/// </summary>
public class MailCount
{
    public MailKind m_kind;
    public int mail_count;
    public DateTime expire_date;
}
