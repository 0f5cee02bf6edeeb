/// <summary>
/// Mail box a mail belongs to; the server sends it as a number.
/// </summary>
public enum MailKind
{
    Friendpoint,
    Mail,
    Event,
    Rward,
}
