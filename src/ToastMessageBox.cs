using System.Collections.Generic;

/// <summary>
/// The toast of MessageBoxManager: short notices (a local notification's text) shown one after
/// another without buttons. The toast window shows the first message and calls CloseWindow when
/// it has been seen.
/// </summary>
public class ToastMessageBox
{
    /// <summary>
    /// The messages waiting to be shown, oldest first; the first is the one shown.
    /// </summary>
    public List<string> messages = new List<string>();

    /// <summary>
    /// Queues msg to be shown; an empty message shows nothing.
    /// </summary>
    public void OpenWindow(string msg)
    {
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        messages.Add(msg);
    }

}
