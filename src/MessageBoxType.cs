/// <summary>
/// Answers of a message box under another name (values of MessageBoxResultType, that is
/// ResultType). A box that offers to send a failed request again answers RESEND with its OK
/// button, so the handlers that check RESEND and those that check OK agree.
/// </summary>
public static class MessageBoxType
{
    public const MessageBoxResultType OK = MessageBoxResultType.OK;
    public const MessageBoxResultType RESEND = MessageBoxResultType.OK;
}
