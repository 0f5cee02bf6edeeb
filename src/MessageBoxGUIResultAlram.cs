using UnityEngine;

/// <summary>
/// The alarm window: it shows the alarms AlarmManager keeps (the client's notices, the server's
/// error messages, tips), oldest first, and then the result alarm boxes queued with
/// MessageBoxManager (MessageAlramBoxData: a shop product's alarm shows the product's picture).
/// The player's button answers the box shown (AlarmManager.Confirm or Answer, MessageBoxManager
/// .Answer), and the window goes on to the next; with none left it closes. Closing the window any
/// other way answers the box shown with Cancel.
/// </summary>
public class MessageBoxGUIResultAlram : MessageBoxBaseGUI
{
    /// <summary>
    /// The shop product's picture of a shop alarm.
    /// </summary>
    public UISprite uiShopImage;

    /// <summary>
    /// Queues a result alarm box (MessageBoxManager.RequestOpen) and opens the window; the box
    /// shows after the alarms and boxes before it.
    /// </summary>
    public void Show(MessageAlramBoxData data)
    {
        QueueAndShow(data);
    }

    /// <summary>
    /// What this window shows now: the first alarm, else the first box of MessageBoxManager when
    /// it is a result alarm box.
    /// </summary>
    protected override MessageBoxData GetCurrent()
    {
        AlarmData alarm = AlarmManager.instance.current;
        if (alarm != null)
            return alarm;

        MessageBoxData box = MessageBoxManager.instance.current;
        return box is MessageAlramBoxData ? box : null;
    }

    protected override bool IsOwnBox(MessageBoxData data)
    {
        return data is MessageAlramBoxData;
    }

    /// <summary>
    /// OK is an alarm's confirm answer (also RESEND for an alarm that offers to send again),
    /// Cancel refuses; a box's answer goes to MessageBoxManager.
    /// </summary>
    protected override void PassAnswer(MessageBoxData data, MessageBoxResultType resultType)
    {
        if (data is AlarmData)
        {
            if (resultType == MessageBoxResultType.OK)
                AlarmManager.instance.Confirm();
            else
                AlarmManager.instance.Answer(resultType);
        }
        else
        {
            MessageBoxManager.instance.Answer(resultType);
        }
    }

    /// <summary>
    /// The box's own title, else Tip for a tip and Notice for the rest.
    /// </summary>
    protected override string GetTitleText(MessageBoxData data)
    {
        AlarmData alarm = data as AlarmData;
        if (string.IsNullOrEmpty(data.titleMessage) == false)
            return data.titleMessage;
        if (alarm != null && alarm.alarmType == AlarmType.Tip)
            return StringTableManager.GetString(UIText.AlarmTitleTip);
        return StringTableManager.GetString(UIText.AlarmTitleNotice);
    }

    /// <summary>
    /// The box's own OK text, else RESEND for an alarm that offers to send again, else OK.
    /// </summary>
    protected override string GetOKButtonText(MessageBoxData data)
    {
        AlarmData alarm = data as AlarmData;
        if (string.IsNullOrEmpty(data.OKButtonText) == false)
            return data.OKButtonText;
        if (alarm != null && alarm.isResendOffer)
            return StringTableManager.GetString(UIText.AlarmResend);
        return StringTableManager.GetString(UIText.OK);
    }

    /// <summary>
    /// A shop alarm shows the shop product's picture; anything else hides it.
    /// </summary>
    protected override void ShowExtra(MessageBoxData data)
    {
        MessageAlramBoxData alramBox = data as MessageAlramBoxData;
        ShopData shopData = alramBox != null && alramBox.isShopAlram ? ShopDataManager.GetData(alramBox.shopId) : null;
        uiShopImage.gameObject.SetActive(shopData != null);
        if (shopData != null)
            ResourceManager.SetImageFromShopData(uiShopImage, shopData);
    }
}
