using System.Collections.Generic;

/// <summary>
/// Keeps the message boxes requested with RequestOpen, in request order, until the player answers
/// them. The message box window shows the first (current) one and calls Answer with the button
/// the player chose (OK, or Cancel for the cancel button and for a tap outside a box that
/// allowBackgroundTouch); the box then leaves the queue and its data's OnResultHandler hears the
/// answer with the data's expand params.
/// </summary>
public class MessageBoxManager
{
    public static MessageBoxManager instance = new MessageBoxManager();

    /// <summary>
    /// The boxes waiting to be answered, oldest first; the first is the one shown.
    /// </summary>
    public List<MessageBoxData> messageBoxes = new List<MessageBoxData>();

    public ToastMessageBox toastMessageBox = new ToastMessageBox();

    public MessageBoxData current
    {
        get { return messageBoxes.Count > 0 ? messageBoxes[0] : null; }
    }

    /// <summary>
    /// Queues the box described by messageBoxData. The caller's data is kept as it is (not
    /// copied), so a handler added before the box is answered is still called; asking again for
    /// a box already waiting does not queue it twice.
    /// </summary>
    public void RequestOpen(ref MessageBoxData messageBoxData)
    {
        if (messageBoxData == null || messageBoxes.Contains(messageBoxData))
        {
            return;
        }
        messageBoxes.Add(messageBoxData);
        if (GUIManager.instance != null)
        {
            GUIManager.instance.OpenWindow(WindowType.MessageBoxGUIIcon);
        }
    }

    /// <summary>
    /// The player's answer to the current box. The box leaves the queue before its handler runs,
    /// so a box requested by the handler queues behind the others. Returns the answered data, or
    /// null when no box was waiting.
    /// </summary>
    public MessageBoxData Answer(MessageBoxResultType resultType)
    {
        MessageBoxData data = current;
        if (data == null)
        {
            return null;
        }

        messageBoxes.RemoveAt(0);
        if (data.OnResultHandler != null)
        {
            data.OnResultHandler(new MessageBoxResult(resultType, data.expandParams));
        }
        return data;
    }
}
