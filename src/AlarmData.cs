/// <summary>
/// One alarm AlarmManager keeps until the player answers it: the box's text, buttons and handler
/// (as a MessageBoxData) and where it came from. For a server alarm, cmd and errorCode name the
/// reply.
/// </summary>
public class AlarmData : MessageBoxData
{
    public AlarmType alarmType;
    public string cmd = string.Empty;
    public int errorCode;

    /// <summary>
    /// True when the alarm offers to send a request again that never reached the server: its
    /// confirm button is shown as a retry.
    /// </summary>
    public bool isResendOffer;

    /// <summary>
    /// The answer the confirm (OK) button gives; Cancel is the answer of the cancel button and of
    /// closing the box any other way.
    /// </summary>
    public ResultType confirmResultType = ResultType.OK;
}
