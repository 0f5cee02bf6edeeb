/// <summary>
/// Three mail event kinds: updating the list, getting one mail, getting all.
/// </summary>
public enum MailEventType
{
    UpdateList,
    GetMail,
    GetAllMail,
}
