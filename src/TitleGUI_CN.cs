using UnityEngine;

/// <summary>
/// The title window: asks for a touch to start, and while the login packets come in shows how
/// many have been handled.
/// </summary>
public class TitleGUI_CN : WindowGUI
{
    public UILabel uiTouchToStartLabel;
    public UILabel uiWaitLabel;

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        ReopenWindow();
        return result;
    }

    /// <summary>
    /// Back to the touch prompt, after a login that did not go through.
    /// </summary>
    public void ReopenWindow()
    {
        uiTouchToStartLabel.text = StringTableManager.GetString(UIText.TitleTouchToStart);
        uiTouchToStartLabel.gameObject.SetActive(true);
        uiWaitLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The login is on its way: the prompt gives way to the wait text.
    /// </summary>
    public void OpenWaitGoLobby()
    {
        uiTouchToStartLabel.gameObject.SetActive(false);
        ChangeWaitText(0);
    }

    public void ChangeWaitText(int loginPacketCount)
    {
        uiWaitLabel.gameObject.SetActive(true);
        uiWaitLabel.text = string.Format(StringTableManager.GetString(UIText.TitleWaitLoading), loginPacketCount);
    }
}
