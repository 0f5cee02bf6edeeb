using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the alarms to be shown: the client's notices, the server's error messages and tips, in
/// the order they were raised. The alarm window shows the first (current) one and calls Answer
/// with the button the player chose; the alarm then leaves the queue and its handler hears the
/// answer.
/// A handler of an alarm that has one is called on every answer. With useCancelButton (the
/// default) such an alarm shows OK and Cancel, so the handler can tell a refusal; without it, OK
/// only. An alarm without a handler always shows OK only.
/// </summary>
public class AlarmManager
{
    public static AlarmManager instance = new AlarmManager();

    /// <summary>
    /// Answers under the names the callers of AlarmClientMessage use.
    /// </summary>
    public static class MessageBoxResultType
    {
        public const ResultType Yes = ResultType.OK;
    }

    /// <summary>
    /// The alarms waiting to be answered, oldest first; the first is the one shown.
    /// </summary>
    public List<AlarmData> alarms = new List<AlarmData>();

    public AlarmData current
    {
        get { return alarms.Count > 0 ? alarms[0] : null; }
    }

    #region Client messages
    public void AlarmClientMessage(ClientMessage message, MessageBoxData.DelegateResultHanlder resultHandler = null, bool useCancelButton = true)
    {
        AlarmClientMessage(StringTableManager.GetString(message), resultHandler, useCancelButton);
    }

    /// <summary>
    /// A server error found by the client itself (or an ErrorCodes value carried by an event),
    /// shown with the server's text for that error.
    /// </summary>
    public void AlarmClientMessage(ErrorCodes errorCode, MessageBoxData.DelegateResultHanlder resultHandler = null, bool useCancelButton = true)
    {
        AlarmData alarm = CreateAlarm(AlarmType.Client, GetServerMessage(errorCode), resultHandler, useCancelButton);
        alarm.errorCode = errorCode;
        Enqueue(alarm);
    }

    public void AlarmClientMessage(string message, MessageBoxData.DelegateResultHanlder resultHandler = null, bool useCancelButton = true)
    {
        Enqueue(CreateAlarm(AlarmType.Client, message, resultHandler, useCancelButton));
    }
    #endregion

    #region Server messages
    /// <summary>
    /// The error of a server reply, shown with the server's text for result.ERROR. When the
    /// request never reached the server (ERROR_NOT_CONNECTED_NETWORK) and a handler is given, the
    /// alarm offers to resend: its confirm button (RESEND, which is OK) sends the request again.
    /// </summary>
    public void AlarmServerMessage(string cmd, ResultPacket result, MessageBoxData.DelegateResultHanlder resultHandler = null, bool useCancelButton = true)
    {
        int error = result == null ? ErrorCodes.ERROR_NONE : result.ERROR;
        Enqueue(CreateServerAlarm(cmd, error, GetServerMessage(error), resultHandler, useCancelButton));
    }

    /// <summary>
    /// The error of a server reply with a message of its own: message is shown when it is not
    /// empty, else the server's text for errorCode.
    /// </summary>
    public void AlarmServerMessage(string cmd, ErrorCodes errorCode, string message = null, MessageBoxData.DelegateResultHanlder resultHandler = null)
    {
        string text = string.IsNullOrEmpty(message) ? GetServerMessage(errorCode) : message;
        Enqueue(CreateServerAlarm(cmd, errorCode, text, resultHandler, true));
    }

    /// <summary>
    /// Like AlarmServerMessage, the server's text for result.ERROR being a format filled with
    /// args (e.g. the friend's name).
    /// </summary>
    public void AlarmServerMessageWithParams(string cmd, ResultPacket result, MessageBoxData.DelegateResultHanlder resultHandler, bool useCancelButton, params object[] args)
    {
        int error = result == null ? ErrorCodes.ERROR_NONE : result.ERROR;
        string text = GetServerMessage(error);
        if (args != null && args.Length > 0)
        {
            text = string.Format(text, args);
        }
        Enqueue(CreateServerAlarm(cmd, error, text, resultHandler, useCancelButton));
    }
    #endregion

    /// <summary>
    /// A tip: a short notice with no handler, closed by its button or a tap anywhere.
    /// </summary>
    public void AlarmTipMessage(string message)
    {
        AlarmData alarm = CreateAlarm(AlarmType.Tip, message, null, false);
        alarm.allowBackgroundTouch = true;
        Enqueue(alarm);
    }

    /// <summary>
    /// The player's answer to the current alarm (the window calls it: the confirm button with the
    /// alarm's confirmResultType, the cancel button or any other way of closing with Cancel).
    /// The alarm leaves the queue before its handler runs, so an alarm raised by the handler
    /// queues behind the others. Returns the answered alarm, or null when there was none.
    /// </summary>
    public AlarmData Answer(ResultType resultType)
    {
        AlarmData alarm = current;
        if (alarm == null)
        {
            return null;
        }

        alarms.RemoveAt(0);
        if (alarm.OnResultHandler != null)
        {
            alarm.OnResultHandler(new MessageBoxResult(resultType, alarm.expandParams));
        }
        return alarm;
    }

    /// <summary>
    /// Answers the current alarm with its confirm button.
    /// </summary>
    public AlarmData Confirm()
    {
        AlarmData alarm = current;
        return alarm == null ? null : Answer(alarm.confirmResultType);
    }

    private static string GetServerMessage(int errorCode)
    {
        return StringTableManager.GetString(errorCode);
    }

    private static AlarmData CreateAlarm(AlarmType alarmType, string message, MessageBoxData.DelegateResultHanlder resultHandler, bool useCancelButton)
    {
        AlarmData alarm = new AlarmData();
        alarm.alarmType = alarmType;
        alarm.messageText = message ?? string.Empty;
        alarm.messageBoxButtonType = (resultHandler != null && useCancelButton) ? MessageBoxShowType.OK_CANCEL : MessageBoxShowType.OK;
        if (resultHandler != null)
        {
            alarm.OnResultHandler += resultHandler;
        }
        return alarm;
    }

    private static AlarmData CreateServerAlarm(string cmd, int errorCode, string message, MessageBoxData.DelegateResultHanlder resultHandler, bool useCancelButton)
    {
        AlarmData alarm = CreateAlarm(AlarmType.Server, message, resultHandler, useCancelButton);
        alarm.cmd = cmd ?? string.Empty;
        alarm.errorCode = errorCode;
        if (resultHandler != null && errorCode == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            alarm.isResendOffer = true;
        }
        Debug.Log("AlarmServerMessage " + alarm.cmd + " ERROR " + errorCode);
        return alarm;
    }

    private void Enqueue(AlarmData alarm)
    {
        alarms.Add(alarm);
        if (GUIManager.instance != null)
        {
            GUIManager.instance.OpenWindow(WindowType.MessageBoxGUIResultAlram);
        }
    }
}
