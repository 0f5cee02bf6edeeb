using UnityEngine;

/// <summary>
/// The title window: asks the server for its info, then for a touch to start, which signs in
/// through the sign-in SDK; while the login packets come in it shows how many have been handled.
/// </summary>
public class TitleGUI_CN : WindowGUI
{
    public UILabel uiTouchToStartLabel;
    public UILabel uiWaitLabel;

    protected override void OnEnable()
    {
        // The title is not closed by the back key, so the base's back action is not pushed.
        EventGenerator.instance.OnGUIEvent += OnGUIEvent;
        // OnDisable removes the same handlers, so reenabling the window does not add them twice.
        UIEventListener.Get(uiTouchToStartLabel.gameObject).onClick += OnTouchToStart;
    }

    protected override void OnDisable()
    {
        EventGenerator.instance.OnGUIEvent -= OnGUIEvent;
        UIEventListener.Get(uiTouchToStartLabel.gameObject).onClick -= OnTouchToStart;
    }

    /// <summary>
    /// The touch prompt shows once the server's info has been read; until then the server is
    /// asked for it.
    /// </summary>
    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        // After a skipped update the touch prompt shows at once, without asking for the server
        // info.
        if (NetworkManager.instance.gameUpdateStatus == GameUpdateStatus.UpdateSkipped)
        {
            ReopenWindow();
        }
        else
        {
            uiTouchToStartLabel.gameObject.SetActive(false);
            uiWaitLabel.gameObject.SetActive(true);
            uiWaitLabel.text = StringTableManager.GetString(UIText.TitleConnecting);
            // The prompt comes back through the EnablePatchGUI event, which calls ReopenWindow.
            NetworkManager.instance.SendGetServerInfo();
        }
        return result;
    }

    private void OnGUIEvent(GUIEventType guiEvent, WindowType windowType)
    {
        if (guiEvent == GUIEventType.EnablePatchGUI)
        {
            ReopenWindow();
        }
    }

    private void OnTouchToStart(GameObject go)
    {
        // Hidden at once, so it cannot be touched again while the login runs.
        uiTouchToStartLabel.gameObject.SetActive(false);
        NetworkManager.instance.TELDEVIALogin();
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
        // The text's {0} receives the count. A higher placeholder index in that text would make
        // Format throw.
        uiWaitLabel.text = string.Format(StringTableManager.GetString(UIText.TitleWaitLoading), loginPacketCount);
    }
}
