/// <summary>
/// The mail list request in progress: which mail box was asked for.
/// </summary>
public class MailRequsetTempInfo
{
    public MailKind mailKind;
}
