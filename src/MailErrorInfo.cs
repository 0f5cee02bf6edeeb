/// <summary>
/// A mail that READ_MAIL_ALL could not receive, with the error for it.
/// </summary>
public class MailErrorInfo
{
    public long mail_idx;
    public int error_code;
}
