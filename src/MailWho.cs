/// <summary>
/// Sender of a mail; the server sends it as a number.
/// </summary>
public enum MailWho
{
    Cheat,
}
