/// <summary>
/// Data of the icon message box (MessageBoxGUIIcon): a message box that also shows a currency or
/// item icon with a value beside it (a price to confirm). iconAtlas is the atlas of iconSpriteName.
/// </summary>
public class MessageBoxIconData : MessageBoxData
{
    public string priceText = string.Empty;
    public string iconSpriteName = string.Empty;
    public UIAtlas iconAtlas;

    /// <summary>
    /// Sets the whole box: title (empty for none), message, the value beside the icon, a warning
    /// line under the message (empty for none) and the icon's sprite; resultHandler hears the
    /// answer. The box asks OK or Cancel unless told otherwise.
    /// </summary>
    public void SetMessageBoxData(string title, string message, string priceText, string warning, string iconSpriteName,
        DelegateResultHanlder resultHandler, MessageBoxShowType buttonType = MessageBoxShowType.OK_CANCEL)
    {
        titleMessage = title ?? string.Empty;
        warningMessage = warning ?? string.Empty;
        this.priceText = priceText ?? string.Empty;
        this.iconSpriteName = iconSpriteName ?? string.Empty;
        SetMessageBoxData(message ?? string.Empty, resultHandler, buttonType);
    }
}
