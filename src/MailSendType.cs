/// <summary>
/// Why a mail was sent; the server sends it as a number.
/// </summary>
public enum MailSendType
{
    ExceptionReward,
    Cheat,
}
