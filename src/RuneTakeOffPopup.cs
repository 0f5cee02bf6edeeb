/*
 * Shows one creature's three rune slots and lets the user pick which equipped runes to take off,
 * with a live preview of the combat power change. SetData must be called before OpenWindow,
 * because OpenWindow runs UpdateDisplay, which reads the creature for icons, names and power.
 * UpdateDisplay rebuilds one rune icon per slot and preselects every equipped rune. The slot
 * buttons then toggle entries in selectedRuneList, which drives both the power preview and the
 * take-off button. The request goes out directly, or after a gold confirmation for isBelong()
 * runes, and the window closes when an UnEquiped multiple-rune event arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class RuneTakeOffPopup : WindowGUI
{
	[SerializeField] private UIButton uiCloseButton;						//닫기 버튼
	[SerializeField] private UILabel uiTakeOffTitle;						//룬 벗기기 타이틀
	[SerializeField] private UILabel uiTakeOffDescription;					//룬 벗기기 설명
	[SerializeField] private GameObject uiCharacterIconParent;				//캐릭터 아이콘 위치
	[SerializeField] private UILabel uiCharacterTitleLabel;					//미칭
	[SerializeField] private UILabel uiCharacterNameLabel;					//캐릭터 이름
	[SerializeField] private UILabel uiCombatPower;							//전투력
	[SerializeField] private UILabel uiChangedCombatPower;					//증감된 전투력
	[SerializeField] private GameObject[] uiRuneParent;						//슬롯이 있는 곳
	[SerializeField] private List<SpriteOnOff> uiSelectGradeSpriteOnOffList;		//선택 버튼
	[SerializeField] private SpriteOnOff uiTakeOffButton;					//벗기기 버튼
	
	/// <summary>
	/// Set through SetData and read by every display and request method, so it must be assigned
	/// before OpenWindow.
	/// </summary>
	private InventoryCreatureData invenCreatureData = null;

	/// <summary>
	/// Holds one icon per category; UpdateRune only ever uses element 0.
	/// </summary>
	private List<PortraitIconAsRune> weaponList = new List<PortraitIconAsRune>();
	private List<PortraitIconAsRune> shieldList = new List<PortraitIconAsRune>();
	private List<PortraitIconAsRune> accessoryList = new List<PortraitIconAsRune>();

	/// <summary>
	/// Runes chosen for removal; button state Off marks a selected slot, On an unselected one and
	/// None an empty slot.
	/// </summary>
	private List<InventoryRuneData> selectedRuneList = new List<InventoryRuneData>();
	private List<int> selectedRuneGradeList = new List<int>();
	///////////////////////////////////////////////////////////////////////////////////////
	// Message Function

	protected override void Awake()
	{
		// Click handlers are wired once per object here and removed in OnDestroy, unlike the rune
		// event, which follows enable and disable.
		UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
		
		for(int i = 0; i < uiSelectGradeSpriteOnOffList.Count; ++i)
			UIEventListener.Get(uiSelectGradeSpriteOnOffList[i].gameObject).onClick += OnSelectButtonPressed;

		UIEventListener.Get(uiTakeOffButton.gameObject).onClick += OnTakeOffButtonPressed;
	}

	protected override void OnEnable ()
	{
		for(int i = 0; i < uiSelectGradeSpriteOnOffList.Count; ++i)
			uiSelectGradeSpriteOnOffList[i].SetLabel(StringTableManager.GetString(UIText.SelectItem));
		
		uiTakeOffDescription.text = StringTableManager.GetString(UIText.RuneUndressDesc);
		uiTakeOffTitle.text = StringTableManager.GetString (UIText.RuneUndressTitle);
		uiTakeOffButton.SetLabel (StringTableManager.GetString (UIText.RuneTakeOff));
		EventGenerator.instance.OnMultipleRuneInventory += OnMultipleRuneInventory;
	}

	protected override void OnDisable()
	{
		EventGenerator.instance.OnMultipleRuneInventory -= OnMultipleRuneInventory;
	}
	
	protected override void Start()
	{

	}

	protected override void OnDestroy()
	{
		if(uiCloseButton != null)
		{
			UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
		}

		if(uiSelectGradeSpriteOnOffList != null)
		{
			for(int i = 0; i < uiSelectGradeSpriteOnOffList.Count; ++i)
			{
				if(uiSelectGradeSpriteOnOffList[i] != null)
					UIEventListener.Get(uiSelectGradeSpriteOnOffList[i].gameObject).onClick -= OnSelectButtonPressed;
			}
		}

		if(uiTakeOffButton != null)
			UIEventListener.Get(uiTakeOffButton.gameObject).onClick -= OnTakeOffButtonPressed;
	}


	//열기
	public override bool OpenWindow()
	{
		// Pushes the close handler as the back action before the display is built.
		InputController.instance.PushPopup(OnCloseButtonPressed);
		UpdateDisplay ();
		
		return base.OpenWindow();
	}
	//닫기
	public override bool CloseWindow()
	{
		// The null check lets closing go on when no InputController instance exists; otherwise the
		// back action pushed in OpenWindow is removed.
		if(InputController.instance != null)
		{
			InputController.instance.RemoveAtPopupAction(OnCloseButtonPressed);
		}

		bool result = base.CloseWindow();

		// Raised after base.CloseWindow with GUIEventType.Destory for this window type, on every
		// close path including the UnEquiped event.
		EventGenerator.instance.UpdateGUI(GUIEventType.Destory, WindowType.RuneTakeOffPopup);

		return result;
	}

	/// <summary>
	/// 룬 리스트 정리
	/// </summary>
	private void ClearRuneList()
	{
		// Destroys every icon under the slot parents and clears the selections, so nothing from an
		// earlier open carries over.
		for(int i = 0; i < uiRuneParent.Length; ++i)
		{
			UtilFunc.DestroyChild(uiRuneParent[i]);
		}

		weaponList.Clear();
		shieldList.Clear();
		accessoryList.Clear();
		selectedRuneList.Clear();
		selectedRuneGradeList.Clear();
	}

	/// <summary>
	/// 영웅 아이콘 초기화
	/// </summary>
	private void ClearCreatureIcon()
	{
		UtilFunc.DestroyChild(uiCharacterIconParent);
	}

	/// <summary>
	/// 업데이트 처리
	/// </summary>
	private void UpdateDisplay( bool RuneOnly = false)
	{
		ClearRuneList();

		//룬 슬롯 활성화
		for(int i = 0; i < 3; ++i)
		{
			// Slots 0 to 2 map to categories 1 to 3 through i+1, the same mapping
			// OnSelectButtonPressed uses for its buttons.
			RuneCategory runeCategory = (RuneCategory)(i+1);

			// An equipped slot then starts selected with its button Off, while an empty slot gets
			// None so its button does nothing.
			bool canSlot = AddRuneIcon(runeCategory, 6, uiRuneParent[i].transform );

			//장착 된 상태라면 선택하여 UnEquip
			if( canSlot )
			{
				uiSelectGradeSpriteOnOffList[i].state = ButtonState.Off;
				SelectSlot(runeCategory, true);
			}

			else				
				uiSelectGradeSpriteOnOffList[i].state = ButtonState.None;				
		}

		// RuneOnly skips rebuilding the portrait and the name labels.
		if( RuneOnly == false)
		{
			ClearCreatureIcon();

			WidgetGUIPrefabs uiWidPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

			PortraitIconAsPlayer iconPrefabs = uiWidPrefabs.playerIconPrefab;
			PortraitIconAsPlayer playerIcon = Instantiate(iconPrefabs) as PortraitIconAsPlayer;
	
			UtilFunc.SetTransform(playerIcon.gameObject, uiCharacterIconParent.transform, iconPrefabs.transform);
			playerIcon.transform.localPosition = Vector3.zero;
			playerIcon.UpdateDisplay(invenCreatureData);
			playerIcon.UpdateDisplayAtNameGroup(false);

			uiCharacterTitleLabel.text = invenCreatureData.title;
			uiCharacterNameLabel.text = invenCreatureData.name;
		}

		//전투력
		int combatPower = GameRule.GetCombatPower(invenCreatureData);
		uiCombatPower.text = GameRule.instance.GetCombatString(HeroStatType.CombatPower, combatPower);

		UpdateChangedCombatPower();

		// Take-off starts Off when nothing is equipped and On once any rune is preselected.
		if( selectedRuneList.Count == 0 )
			uiTakeOffButton.state = ButtonState.Off;
		else
			uiTakeOffButton.state = ButtonState.On;
	}

	public void SetData(InventoryCreatureData invenCreatureData)
	{
		this.invenCreatureData = invenCreatureData;
	}

	/// <summary>
	/// 그레이드별 아이콘 추가
	/// </summary>
	private bool AddRuneIcon(RuneCategory category, int grade, Transform parent)
	{
		Vector3 iconSpacing = new Vector3(0,0,0);
		Vector3 iconScale = Vector3.one;

		WidgetGUIPrefabs uiWidPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		PortraitIconAsRune iconPrefabs = uiWidPrefabs.RuneIconPrefab;
		Transform pTransform = iconPrefabs.transform;
		Transform iconTransform = null;

		PortraitIconAsRune portraitIcon = Instantiate(iconPrefabs) as PortraitIconAsRune;
		UtilFunc.SetTransform(portraitIcon.gameObject, parent, pTransform);
		iconTransform = portraitIcon.transform;

		portraitIcon.transform.localScale = iconScale;
		portraitIcon.gameObject.SetActive(true);
		// Every UpdateDisplay instantiates new icons after ClearRuneList has destroyed the old
		// ones.
		portraitIcon.OnSelectPortraitEvent += OnSelectIcon;

		if(category == RuneCategory.Weapon)
			weaponList.Add(portraitIcon);
		else if(category == RuneCategory.Shield)
			shieldList.Add(portraitIcon);
		else if(category == RuneCategory.Accessory)
			accessoryList.Add(portraitIcon);

		// Returns whether the creature has a rune in this category.
		return UpdateRune(category);
	}

	//룬 슬롯 표시 갱신
	private bool UpdateRune(RuneCategory category, bool isSelected = false)
	{
		bool canSlot = false;

		List<PortraitIconAsRune> list = null;
		if(category == RuneCategory.Weapon)
			list = weaponList;
		else if(category == RuneCategory.Shield)
			list = shieldList;
		else if(category == RuneCategory.Accessory)
			list = accessoryList;

		if(list == null)
			return false;

		if(list.Count <= 0)
			return false;

		PortraitIconAsRune portraitIcon = list[0];
		if(portraitIcon == null)
			return false;

		// The equipped rune drives the display; selecting adds it to selectedRuneList only once,
		// deselecting removes it, and the power preview is refreshed.
		InventoryRuneData invenRune = invenCreatureData.GetRune(category);

		if( invenRune != null )
		{
			portraitIcon.UpdateDisplay(invenRune);
			canSlot = true;

			if(isSelected == true)
			{
				if(selectedRuneList.Contains(invenRune) == false )
					selectedRuneList.Add(invenRune);
			}
			else
			{
				if( selectedRuneList.Contains(invenRune) == true )
					selectedRuneList.Remove(invenRune);
			}

			UpdateChangedCombatPower();
		}

		else
		{
			//착용 불가 처리
			if(invenCreatureData.CanEquipRune() == false)
			{
				// With no rune and a creature that cannot equip runes, the slot shows the
				// impossible overlay; otherwise it shows the category silhouette.
				portraitIcon.UpdateDisplay();
				portraitIcon.UpdateDisplayAtImpossible(true);
			}
			else
			{
				portraitIcon.UpdateDisplayAtSilhouettet(category);
			}
		}

		portraitIcon.UpdateDisplayAtSelect(isSelected);

		return canSlot;
	}

	/// <summary>
	/// 전투력 변경 수치 갱신
	/// </summary>
	private void UpdateChangedCombatPower()
	{
		// Negative when removal lowers power: stored 1200 and simulated 1050 give -150, shown with
		// the Lose sign; zero hides the label.
		int changePower = GetChangedCombatPower();

		if(changePower == 0)
			uiChangedCombatPower.gameObject.SetActive(false);
		else
		{
			CombatPowerSignType winLose = 
				(changePower == 0)? CombatPowerSignType.Equal : 
				(changePower > 0)? CombatPowerSignType.Win : CombatPowerSignType.Lose;

			uiChangedCombatPower.gameObject.SetActive(true);

			CombatPowerSignType result =
				( changePower > 0 )? CombatPowerSignType.Win : CombatPowerSignType.Lose;

			uiChangedCombatPower.text = GameRule.instance.GetCombatString(HeroStatType.CombatPower, changePower, false, true, result, true, result);
		}
	}


	/// <summary>
	/// 슬롯처리
	/// </summary>
	private void SelectSlot(RuneCategory Slot, bool isSelected)
	{
		UpdateRune(Slot, isSelected);
	}

	/// <summary>
	/// 룬 해제했을 시 전투력 변화 수치 계산
	/// </summary>
	private int GetChangedCombatPower()
	{
		// Compares current power with the power simulated without every rune in selectedRuneList.
		int storedCombatPower = GameRule.GetCombatPower(invenCreatureData);
		int simulatedCombatPower = GameRule.FetchSimulatedCombatPowerUnequipped(invenCreatureData, selectedRuneList);
		int changePower = simulatedCombatPower - storedCombatPower;

		return changePower;
	}

	/// <summary>
	/// 아이콘 선택시
	/// </summary>
	private void OnSelectIcon(PortraitIconBase item)
	{

	}

	//선택버튼
	private void OnSelectButtonPressed(GameObject go)
	{
		int idx = -1;
		for(int i = 0; i < uiSelectGradeSpriteOnOffList.Count; ++i)
		{
			if(uiSelectGradeSpriteOnOffList[i].gameObject == go)
			{
				idx = i;
				break;
			}
		}

		if(Global.IsValidValue(idx) == true )
		{
			// Button index plus one is the rune category, matching UpdateDisplay.
			int grade = idx + 1;
			SpriteOnOff spriteOnOff = uiSelectGradeSpriteOnOffList[idx];

			switch(spriteOnOff.state)
			{
				// On means unselected, so pressing it selects the rune and turns the button Off;
				// Off does the reverse, and None (an empty slot) is ignored.
				case ButtonState.On:

					SelectSlot((RuneCategory)grade, true);
					spriteOnOff.state = ButtonState.Off;
					break;

				case ButtonState.Off:

					SelectSlot((RuneCategory)grade, false);
					spriteOnOff.state = ButtonState.On;
					break;

				case ButtonState.None:
					break;	
			}
		}

		if( selectedRuneList.Count == 0 )
			uiTakeOffButton.state = ButtonState.Off;
		else
			uiTakeOffButton.state = ButtonState.On;
	}

	private IEnumerator IEUnRuneRunes()
	{
		// Blocks input with the InputBreaker window for the whole loop, sends one SendSetRune per
		// selected rune 0.75 s apart, then closes both windows.
		GUIManager.instance.OpenWindow(WindowType.InputBreaker);

		for(int i=0; i<selectedRuneList.Count; ++i)
		{
			if( selectedRuneList[i].isBelong() )
			{
				ShopData shopData = ShopDataManager.instance.GetDataWithRuneUnSetCount(selectedRuneList[i].unSetCount);
				// A belonged rune is sent with its shop id as uppercase hex only when
				// IsEnablePurchasePrice accepts the price; otherwise it is skipped.
				if( ShopManager.instance.IsEnablePurchasePrice( shopData ) )
				{
					NetworkManager.instance.SendSetRune(-1, selectedRuneList[i].instanceId, true, shopData.shopId.ToString("X") );
				}
			}
			else
			{
				NetworkManager.instance.SendSetRune(-1, selectedRuneList[i].instanceId );
			}

			yield return new WaitForSeconds(0.75f);
		}

		GUIManager.instance.CloseWindow(WindowType.InputBreaker);
		CloseWindow();

		yield return null;
	}

	//벗기기 버튼
	private void OnTakeOffButtonPressed(GameObject go)
	{
		if( selectedRuneList.Count == 0 )
		{
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.RuneTakeOffNoRune), null, false);
			return;
		}

		//벗기기 셋팅
		selectedRuneGradeList.Clear();
		// Buttons turned Off are the selected slots, so selectedRuneGradeList gathers the
		// categories whose buttons are Off.
		for(int i = 0; i < uiSelectGradeSpriteOnOffList.Count; ++i)
		{
			int grade = i + 1;

			if( uiSelectGradeSpriteOnOffList[i].state == ButtonState.Off )
				selectedRuneGradeList.Add(grade);
		}
		
		//소유지에 있는 룬이 걸려있다면 물어보기
		int belongGoodCount = 0;
		// Sums the gold price of every belonged rune's shop entry; two at 100 and 50 give 150, the
		// cost shown in the confirmation.
		for(int i=0; i<selectedRuneList.Count; ++i)
		{
			if( selectedRuneList[i].isBelong() )
			{
				ShopData shopData = ShopDataManager.instance.GetDataWithRuneUnSetCount(selectedRuneList[i].unSetCount);
				belongGoodCount += shopData.goldPrice;
			}
		}

		// With no belonged cost the request goes out at once with "-1" as the shop code.
		if( belongGoodCount > 0 )
		{
			string message = StringTableManager.GetString(ClientMessage.ConfirmRuneUnSetWithBelong);

			ShopManager.instance.OpenShopMessageBox( OpenMessageBoxType.NormalPopupGUI, 
				OnConfirmUnSetRuneWithBelong, message, belongGoodCount.ToString() , string.Empty, SpriteManager.GetShopMoneyIconName(RewardType.Gold) );
		}
		else
		{
			NetworkManager.instance.SendTakeOffRune(invenCreatureData.instanceId, selectedRuneGradeList, "-1" ); 
		}
	}

	private void OnConfirmUnSetRuneWithBelong(MessageBoxResult resultType)
	{
		if(resultType.resultType != MessageBoxResultType.OK)
			return;
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		ShopData shopData = null;
		for(int i=0; i<selectedRuneList.Count; ++i)
		{
			if( selectedRuneList[i].isBelong() )
			{
				shopData = ShopDataManager.instance.GetDataWithRuneUnSetCount(selectedRuneList[i].unSetCount);
				break;
			}
		}

		// Only the first belonged rune's shop id is sent, as uppercase hex (255 becomes "FF"), or
		// "-1" when none is found.
		string hexCode = ( shopData == null )? "-1" : shopData.shopId.ToString("X");
		NetworkManager.instance.SendTakeOffRune(invenCreatureData.instanceId, selectedRuneGradeList,
			hexCode
			);
	}

	protected void OnCloseButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
		CloseWindow();
	}

	private void OnMultipleRuneInventory(MultipleRuneInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList)
	{
		// Any UnEquiped event closes the popup, whatever instance ids it carries.
		if( invenEvent == MultipleRuneInventoryEventType.UnEquiped )
		{
			CloseWindow();
		}
	}
}
