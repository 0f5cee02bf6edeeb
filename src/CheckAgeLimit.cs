/*
 * Runs a birth year and month prompt. OK parses both fields, asks GameRule to classify the age and
 * shows a confirmation message. Once the user confirms, a non-adult completes at once; for an
 * adult, the agreement flag is stored and the birth date is sent over the network. Completion
 * closes the window and passes year and month to OnAgeLimitAgreementEvent; for adults this happens
 * only when a ConfirmAdultAge game-agreement event arrives. Cancel or back closes the window
 * without raising the event.
 */
using UnityEngine;

public class CheckAgeLimit : WindowGUI
{
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel ageLimitExplainLabel;
	[SerializeField] private UILabel birthYearLabel;
	[SerializeField] private UILabel birthMonthLabel;

	[SerializeField] private UIInput birthYearInput;
	[SerializeField] private UIInput birthMonthInput;
	
	[SerializeField] private UIButton OKButton;
	[SerializeField] private UIButton cancelButton;

	private int birthYear;
	private int birthMonth;
	/// <summary>
	/// Set in OnClickOKButton and read later in OnResultConfirmAgeLimit, so the confirm callback
	/// acts on the age decided when OK was pressed.
	/// </summary>
	private bool isAdult;

	public delegate void OnAgeLimitAgreementHandler(int birthYear, int birthMonth);
	public OnAgeLimitAgreementHandler OnAgeLimitAgreementEvent;

	protected override void Awake()
	{
		base.Awake();

		titleLabel.text = StringTableManager.GetString(UIText.BirthConfirm);

		birthYearLabel.text = StringTableManager.GetString(UIText.BirthYear);
		birthMonthLabel.text = StringTableManager.GetString(UIText.BirthMonth);
		
		ageLimitExplainLabel.text =  StringTableManager.GetString(UIText.AgeLimitGuide);

		OKButton.titleText = StringTableDefineManager.GetString(ClientMessageDefine.Ok);
		cancelButton.titleText = StringTableDefineManager.GetString(ClientMessageDefine.Cancel);

		// Subscribed for the object's whole lifetime rather than only while enabled, and removed
		// in OnDestroy.
		EventGenerator.instance.OnGameAgreementEvent += OnGameAgreement;
	}

	protected override void OnEnable ()
	{
		InputController.instance.PushPopup(OnClickCancelButton);

		birthYear = 0;
		birthMonth = 0;

		UIEventListener.Get(OKButton.gameObject).onClick += OnClickOKButton;
		UIEventListener.Get(cancelButton.gameObject).onClick += OnClickCancelButton;
	}

	protected override void OnDisable()
	{
		InputController.instance.RemoveAtPopupAction(OnClickCancelButton);

		if (OKButton != null)
		{
			UIEventListener.Get(OKButton.gameObject).onClick -= OnClickOKButton;
		}

		if (cancelButton != null)
		{
			UIEventListener.Get(cancelButton.gameObject).onClick -= OnClickCancelButton;
		}
	}

	protected override void OnDestroy()
	{
		EventGenerator.instance.OnGameAgreementEvent -= OnGameAgreement;
	}

	private void CompleteAgeCheck()
	{
		GUIManager.instance.CloseWindow(WindowType.CheckAgeLimit);
		
		// Copies the delegate before the null check so the call uses the same instance that was
		// tested.
		OnAgeLimitAgreementHandler handler = OnAgeLimitAgreementEvent;
		if(null != handler)
		{
			handler(birthYear, birthMonth);
		}	
	}

	public void OnClickOKButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		// int.TryParse writes 0 when a field does not parse, and that 0 is what IsEnableAgeLimit
		// receives.
		int.TryParse(birthYearInput.text, out birthYear);
		int.TryParse(birthMonthInput.text, out birthMonth);

		AgeLimitAgreementType ageLimit = GameRule.instance.IsEnableAgeLimit(birthYear, birthMonth, true);
		isAdult = ageLimit == AgeLimitAgreementType.Adult;
		
		// Only InputFail stops here, with no message shown; Kid and Adult both go on to the same
		// confirmation prompt.
		switch(ageLimit)
		{
			case AgeLimitAgreementType.InputFail:
				return;

			case AgeLimitAgreementType.Kid:
				break;

			case AgeLimitAgreementType.Adult:
				break;
		}
		
		string str = string.Format(StringTableManager.GetString(ClientMessage.ConfirmAgeLimit), birthYear, birthMonth);
	
		AlarmManager.instance.AlarmClientMessage(str, OnResultConfirmAgeLimit);
	}

	public void OnClickCancelButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		GUIManager.instance.CloseWindow(WindowType.CheckAgeLimit);
	}

	private void OnResultConfirmAgeLimit(MessageBoxResult result)
	{
		if (result.resultType != MessageBoxResultType.OK)
		{
			return;
		}

		// An adult confirmation does not close the window here; CompleteAgeCheck runs later from
		// OnGameAgreement.
		if (isAdult)
		{
			GameConfig.instance.ageLimitAgreement = 1;
			NetworkManager.instance.SendAdultLogShopBirthDay(birthYear, birthMonth);
		}
		else
		{
			CompleteAgeCheck();
		}
	}

	private void OnGameAgreement(GameAgreementEvent agreementEvent)
	{
		if (agreementEvent != GameAgreementEvent.ConfirmAdultAge)
		{
			return;
		}

		CompleteAgeCheck();
	}


}
