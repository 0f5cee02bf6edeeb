using UnityEngine;

/// <summary>
/// The login form under the title: the account ID typed in (uiID shows it, as the input's label)
/// logs in with the login button, or the player goes on to create an account. The last ID that
/// logged in is kept and filled in again the next time the form opens.
/// </summary>
public class LoginGUI : WindowGUI
{
    /// <summary>
    /// PlayerPrefs key of the last ID sent to log in.
    /// </summary>
    public const string SavedIDKey = "LoginGUI.LastID";

    public UILabel uiTitleLabel;
    public UILabel uiIDTitleLabel;
    public UIInput uiIDInput;
    /// <summary>
    /// The ID as typed (the input's label); the login and a retried login read it.
    /// </summary>
    public UILabel uiID;
    public UIButton uiLoginButton;
    public UIButton uiCreateAccountButton;

    protected override void Awake()
    {
        uiIDInput.characterLimit = GameRule.MaxUserIDLength;
        EventDelegate.Add(uiIDInput.onChange, OnIDInputChanged);
        EventDelegate.Add(uiIDInput.onSubmit, OnIDInputSubmit);

        UIEventListener.Get(uiLoginButton.gameObject).onClick += OnLoginButtonPressed;
        UIEventListener.Get(uiCreateAccountButton.gameObject).onClick += OnCreateAccountButtonPressed;

        uiTitleLabel.text = StringTableManager.GetString(UIText.LoginTitle);
        uiIDTitleLabel.text = StringTableManager.GetString(UIText.LoginID);
        uiLoginButton.titleText = StringTableManager.GetString(UIText.LoginButton);
        uiCreateAccountButton.titleText = StringTableManager.GetString(UIText.LoginCreateAccount);
    }

    protected override void OnDestroy()
    {
        if (uiLoginButton != null)
            UIEventListener.Get(uiLoginButton.gameObject).onClick -= OnLoginButtonPressed;
        if (uiCreateAccountButton != null)
            UIEventListener.Get(uiCreateAccountButton.gameObject).onClick -= OnCreateAccountButtonPressed;
    }

    /// <summary>
    /// An empty form takes the last ID that logged in; an ID already typed stays.
    /// </summary>
    public override bool OpenWindow()
    {
        if (string.IsNullOrEmpty(uiIDInput.value))
            uiIDInput.value = PlayerPrefs.GetString(SavedIDKey, string.Empty);
        uiID.text = uiIDInput.value;

        return base.OpenWindow();
    }

    /// <summary>
    /// Logs in with the ID typed: a valid ID is kept for the next time and sent; the form closes
    /// while the title waits for the login (a failed login opens it again). An invalid ID is told
    /// by the rules' check and nothing is sent.
    /// </summary>
    public void Login()
    {
        string id = uiID.text;
        if (GameRule.instance.VerifyUserID(id) == false)
            return;

        PlayerPrefs.SetString(SavedIDKey, id);
        PlayerPrefs.Save();

        CloseWindow();
        NetworkManager.instance.TryAutoLogin(id);
    }

    private void OnIDInputChanged()
    {
        uiID.text = uiIDInput.value;
    }

    private void OnIDInputSubmit()
    {
        Login();
    }

    private void OnLoginButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        Login();
    }

    /// <summary>
    /// Leaves the title for the account creation form (its cancel comes back here).
    /// </summary>
    private void OnCreateAccountButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        CloseWindow();
        GUIManager.instance.CloseWindow(WindowType.Title);
        GUIManager.instance.OpenWindow(WindowType.CreateAccount);
    }
}
