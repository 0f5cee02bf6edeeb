using System;

/// <summary>
/// One mail in a mail box, made from the server's Mail. The indexer reads the mail's reward
/// values (item_value_01 .. item_value_09) from 0; what they hold depends on serverResourceType.
/// </summary>
public class MailInfo
{
    public const int ItemValueCount = 9;

    public long mailID;
    public long fromID;
    public string fromNickName;
    public MailKind mailKind;
    public MailSendType mailSendType;
    public string message;
    public ServerResourceType serverResourceType;
    public string[] itemValues = new string[ItemValueCount];
    public DateTime expireDate;

    public MailInfo(Mail mail)
    {
        mailID = mail.mail_idx;
        fromID = mail.from_idx;
        fromNickName = mail.from_nick;
        mailKind = mail.m_kind;
        mailSendType = mail.m_type;
        message = mail.m_value;
        serverResourceType = (ServerResourceType)mail.item_type;
        itemValues[0] = mail.item_value_01;
        itemValues[1] = mail.item_value_02;
        itemValues[2] = mail.item_value_03;
        itemValues[3] = mail.item_value_04;
        itemValues[4] = mail.item_value_05;
        itemValues[5] = mail.item_value_06;
        itemValues[6] = mail.item_value_07;
        itemValues[7] = mail.item_value_08;
        itemValues[8] = mail.item_value_09;
        expireDate = mail.expire_date;
    }

    public string this[int index]
    {
        get { return itemValues[index]; }
    }
}
