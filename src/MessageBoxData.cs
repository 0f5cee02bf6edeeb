using System.Collections.Generic;

/// <summary>
/// What a message box shows and who hears its answer; filled by the caller and passed to
/// MessageBoxManager.RequestOpen. Values added with AddExpandParam come back in the result's
/// expandParams, in the same order.
/// </summary>
public class MessageBoxData
{
    public delegate void DelegateResultHanlder(MessageBoxResult result);

    public string titleMessage = string.Empty;
    public string messageText = string.Empty;
    /// <summary>
    /// Extra warning line shown under the message; empty for none.
    /// </summary>
    public string warningMessage = string.Empty;
    /// <summary>
    /// Button captions; empty keeps the default text.
    /// </summary>
    public string OKButtonText = string.Empty;
    public string cancelButtonText = string.Empty;

    public MessageBoxShowType messageBoxButtonType = MessageBoxShowType.OK;
    public MessageBoxIconType messageBoxIconType;
    /// <summary>
    /// Item shown by the icon (an item_idx), and hero shown by a creature icon.
    /// </summary>
    public long instanceID = -1;
    public long creatureInstanceID = -1;
    /// <summary>
    /// True lets a tap outside the box close it.
    /// </summary>
    public bool allowBackgroundTouch;

    public DelegateResultHanlder OnResultHandler;
    public List<object> expandParams = new List<object>();

    public void AddExpandParam(object param)
    {
        expandParams.Add(param);
    }

    public void SetMessageBoxData(string message, DelegateResultHanlder resultHandler = null, MessageBoxShowType buttonType = MessageBoxShowType.OK)
    {
        messageText = message;
        messageBoxButtonType = buttonType;
        if (resultHandler != null)
            OnResultHandler += resultHandler;
    }
}
