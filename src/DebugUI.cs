using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports to the exception server what should never happen (a region missing where one must be,
/// …): the message with the stack that led to it, through NetworkManager's error log request.
/// </summary>
public static class DebugUI
{
    /// <summary>
    /// The messages sent once already (isSendOnce), so that a state hit every frame is reported a
    /// single time.
    /// </summary>
    private static readonly HashSet<string> sentMessages = new HashSet<string>();

    /// <summary>
    /// Sends the message with the current stack; it is also logged here, as an error with
    /// isLogError. With isSendOnce a message sent before is not sent again. False when nothing
    /// was sent.
    /// </summary>
    public static bool SendLogAndStackToServer(string message, bool isLogError, bool isSendOnce)
    {
        if (message == null)
            message = string.Empty;

        if (isSendOnce && sentMessages.Add(message) == false)
            return false;

        string log = message + "\n" + Environment.StackTrace;
        if (isLogError)
            Debug.LogError(log);
        else
            Debug.Log(log);

        if (NetworkManager.instance == null)
            return false;
        return NetworkManager.instance.SendLogExceptionErrors(log);
    }
}
