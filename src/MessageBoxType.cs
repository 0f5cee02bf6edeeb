/// <summary>
/// Answers of a message box under another name (values of MessageBoxResultType, that is
/// ResultType). RESEND answers a box that offers to send a failed request again.
/// </summary>
public static class MessageBoxType
{
    public const MessageBoxResultType OK = MessageBoxResultType.OK;
    public const MessageBoxResultType RESEND = MessageBoxResultType.RESEND;
}
