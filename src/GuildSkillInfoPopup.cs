/*
 * Lists guild skill names from GuildSkillInfoManager next to four fixed description texts from the
 * string table. The close listener lives from Awake to OnDestroy. The back-input popup action is
 * tied to the OpenWindow and CloseWindow overrides instead of enable and disable. The empty
 * OnEnable, OnDisable and Start overrides mean the base WindowGUI versions of those hooks do not
 * run for this popup.
 */
using UnityEngine;

public class GuildSkillInfoPopup : WindowGUI 
{
	[SerializeField]private UILabel uiTitleText;
	[SerializeField]private UILabel uiBottomTitleText;
	[SerializeField]private UILabel[] uiSkillTitle;
	[SerializeField]private UILabel[] uiSkillDesc;
	[SerializeField]private UIButton uiCloseButton;
	
	protected override void Awake()
	{
		UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;

		uiTitleText.text = StringTableManager.GetStringAtValue( 90881 );
		uiBottomTitleText.text = StringTableManager.GetStringAtValue( 90777 );
		// Requires at least four entries in uiSkillDesc; indexes 0 to 3 are written
		// unconditionally.
		uiSkillDesc[0].text = StringTableManager.GetStringAtValue( 90773 );
		uiSkillDesc[1].text = StringTableManager.GetStringAtValue( 90774 );
		uiSkillDesc[2].text = StringTableManager.GetStringAtValue( 90775 );
		uiSkillDesc[3].text = StringTableManager.GetStringAtValue( 90776 );

		// Writes one title per data entry, so uiSkillTitle must be at least as long as the data
		// array. Any extra labels keep their prefab text.
		for ( int i = 0; i < GuildSkillInfoManager.instance.data.Length; i ++ )
		{
			GuildSkillInfo data = GuildSkillInfoManager.instance.data[i];
			uiSkillTitle[i].text = data.skillName;
		}

	}
	
	protected override void OnEnable(){ }		
	protected override void OnDisable(){ }
	protected override void Start(){ }

	protected override void OnDestroy()
	{
		if(uiCloseButton != null)
		{
			UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
		}
	}
	
	public override bool OpenWindow()
	{
		// The popup action is pushed before the base class opens the window. CloseWindow removes
		// it before the base class closes.
		InputController.instance.PushPopup(OnCloseButtonPressed, false);
		
		return base.OpenWindow();
	}
	
	public override bool CloseWindow()
	{
		
		if(InputController.instance != null)
		{
			InputController.instance.RemoveAtPopupAction(OnCloseButtonPressed);
		}

		return base.CloseWindow();
	}
	
	private void OnCloseButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		CloseWindow();
	}
}
