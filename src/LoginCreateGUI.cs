/*
 * Account creation form with an ID field and a nickname field, plus buttons to clear the nickname
 * or fill it with a random one. Create runs the GameRule ID and nickname checks on the label
 * texts, then sends both through NetworkManager. Cancel returns to the title and login windows.
 * The onChange handlers are bound by method-name string in Awake, while click handlers are added
 * in OnEnable without null checks and removed in OnDisable with them.
 */
using UnityEngine;

public class LoginCreateGUI : WindowGUI
{
	[SerializeField] private UILabel _uiID;
	public UILabel uiID { get { return _uiID; } }
	
	[SerializeField] private UIInput IDInput;
	
	[SerializeField] private UILabel _uiNickName;
	public UILabel uiNickName { get { return _uiNickName; } }

	[SerializeField] private UIInput nickNameInput;
	
	[SerializeField] private UIButton _uiIDCreateButton;
	private UIButton uiIDCreateButton { get { return _uiIDCreateButton; } }
	
	[SerializeField] private UIButton _uiCancelButton;
	private UIButton uiCancelButton { get { return _uiCancelButton; } }


	[SerializeField] private UILabel uiPopupTitle;
	[SerializeField] private UILabel uiIDitle;
	[SerializeField] private UILabel uiNickNameitle;

	[SerializeField] private UIButton clearNickNameButton;
	[SerializeField] private UIButton shuffleNickNameButton;
	
	protected override void Awake()
	{
		// EventDelegate resolves the handler from methodName by reflection, so renaming OnIDInput
		// or OnNickNameInput breaks this binding without a compile error.
		EventDelegate onIDInputEvent = new EventDelegate();
		onIDInputEvent.target = this;
		onIDInputEvent.methodName = "OnIDInput";
		EventDelegate.Add(IDInput.onChange, onIDInputEvent);
	
		
		EventDelegate onNickNameInputEvent = new EventDelegate();
		onNickNameInputEvent.target = this;
		onNickNameInputEvent.methodName = "OnNickNameInput";
		EventDelegate.Add(nickNameInput.onChange, onNickNameInputEvent);

		// Both inputs are capped at 12 characters. OnNickNameInput trims the nickname to the same
		// 12 if a longer value gets through.
		IDInput.characterLimit = 12;
		nickNameInput.characterLimit = 12;
	}

	protected override void OnEnable()
	{
		// Every enable clears both labels and both input values, so a reopened form starts blank.
		uiID.text = string.Empty;
		uiNickName.text = string.Empty;

		IDInput.value = string.Empty;
		nickNameInput.value = string.Empty;
		
		UIEventListener.Get(uiIDCreateButton.gameObject).onClick += OnIDCreateButtonPressed;
		UIEventListener.Get(uiCancelButton.gameObject).onClick += OnCancelButtonPressed;
		UIEventListener.Get(clearNickNameButton.gameObject).onClick += OnClickClearNickNameButton;
		UIEventListener.Get(shuffleNickNameButton.gameObject).onClick += OnClickShuffleNickNameButton;
	}

	protected override void OnDisable()
	{
		if(uiIDCreateButton != null)
		{
			UIEventListener.Get(uiIDCreateButton.gameObject).onClick -= OnIDCreateButtonPressed;
		}

		if(uiCancelButton != null)
		{
			UIEventListener.Get(uiCancelButton.gameObject).onClick -= OnCancelButtonPressed;
		}

		if(clearNickNameButton != null)
		{
			UIEventListener.Get(clearNickNameButton.gameObject).onClick -= OnClickClearNickNameButton;
		}

		if(shuffleNickNameButton != null)
		{
			UIEventListener.Get(shuffleNickNameButton.gameObject).onClick -= OnClickShuffleNickNameButton;
		}
	}
	
	protected override void Start()
	{
		uiIDitle.text = StringTableManager.GetString(UIText.LoginID);
		uiNickNameitle.text = StringTableManager.GetString(UIText.LogginNickName);
		uiPopupTitle.text = StringTableManager.GetString(UIText.LoginCreateAccount);

		uiCancelButton.titleText = StringTableManager.GetString(UIText.Cancel);
		uiIDCreateButton.titleText = StringTableManager.GetString(UIText.LoginCreateAccount);
		
		// The button and label texts are set before the base Start runs.
		base.Start();
	}
	
	private void OnIDInput()
	{
		// Raises the alphanumeric-only alarm whenever the _uiID label text differs from the
		// input's value.
		if(_uiID.text.CompareTo(IDInput.value) != 0)
		{
			AlarmManager.instance.AlarmClientMessage(ClientMessage.OnlyAlphaNumeric);
		}
	}
	
	private void OnNickNameInput()
	{
		// Keeps the first 12 characters, so a 14-character nickname loses its last 2. It then
		// shows MaxNickNameLength formatted with 12.
		if( nickNameInput.value.Length > 12 )
		{
			nickNameInput.value = nickNameInput.value.Remove(12);
			string nickNameNotice = string.Format( StringTableManager.GetString( ClientMessage.MaxNickNameLength ), 12 );
			AlarmManager.instance.AlarmClientMessage(nickNameNotice);
			return;
		}
	}

	private void OnIDCreateButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		// The checks stop at the first failure, with the ID checked before the nickname. Only the
		// label texts are checked and sent, not the input values.
		if(!GameRule.instance.VerifyUserID(uiID.text))
		{
			return;
		}
		
		if(!GameRule.instance.VerifyNickName(uiNickName.text))
		{
			return;
		}
		
		// The arguments go in nickname, then ID order.
		NetworkManager.instance.SendCreateAccount(uiNickName.text, uiID.text);
	}
	
	private void OnCancelButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
		
		// Clears GUIMovieManager and closes this window, then opens Title before Login.
		GUIMovieManager.instance.Clear();
		GUIManager.instance.CloseWindow(WindowType.CreateAccount);
		GUIManager.instance.OpenWindow(WindowType.Title);
		GUIManager.instance.OpenWindow(WindowType.Login);
	}

	private void OnClickClearNickNameButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
	
		nickNameInput.value = string.Empty;
	}

	private void OnClickShuffleNickNameButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		// Replaces the nickname with one from NickNameManager. Setting value also raises onChange,
		// so the 12-character trim applies to the random name too.
		nickNameInput.value = NickNameManager.instance.GetRandomNickName();
	}
}
