/*
 * Lists, as portraits, the distinct creatures that nightmare regions target, and opens the
 * nightmare dungeon list for the one picked. OpenWindow sets the stamina-dependent scene object
 * and music, collects hero IDs from DungeonNightmareManager, and sizes the scroll view, whose
 * callback draws one portrait per ID. Picking an owned hero hands its ID to
 * NightmareDungeonListMenuGUI before that window opens.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightmareLobbyGUI : WindowGUI
{
	[SerializeField]	private UILabel uiNightmareLamp;
	[SerializeField]	private UILabel uiNightmareLampTitle;
	[SerializeField]	private UIButton uiLampBtn;
	[SerializeField]	private UILabel uiHeroListLabel;
	[SerializeField]	private UIScrollView2 uiHeroList;

	private List<RegionData> listNightmareRegions;

	[SerializeField] private UILabel[] uiCharLine = new UILabel[2];
	[SerializeField] private GameObject[] uiDungeonObj = new GameObject[2];

	private List<UIListItem> listItems = new List<UIListItem>();
	/// <summary>
	/// Distinct targetCreature values in first-seen order; cleared only in OnDestroy, so repeated
	/// opens rely on the Contains check to avoid duplicates.
	/// </summary>
	private List<int> listHeroID = new List<int>();

	protected override void Awake()
	{
		uiNightmareLampTitle.text = StringTableManager.GetString(UIText.NightmareLamp);
		uiHeroListLabel.text = StringTableManager.GetStringAtValue(91145); // 1145 반지소유자 목록
		uiCharLine[0].text = StringTableManager.GetStringAtValue(91141);
		uiCharLine[1].text = StringTableManager.GetStringAtValue(91142);
	}
	protected override void OnEnable()
	{
		LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfo.AddOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
		lordInfo.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
		lordInfo.InitAsMenu(MenuType.NightmareDungeon);
		lordInfo.OpenWindow();

		UIEventListener.Get(uiLampBtn.gameObject).onClick += OnShowNightmareCheckPopup;
	}
	protected override void OnDisable()
	{
		LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfo != null)
		{
			lordInfo.SubOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
			lordInfo.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
			lordInfo.CloseWindow();
		}

		if (uiLampBtn != null)
		{
			UIEventListener.Get(uiLampBtn.gameObject).onClick -= OnShowNightmareCheckPopup;
		}
	}
	protected override void Start()
	{
	}
	protected override void OnDestroy()
	{
		listHeroID.Clear();
		for (int i = 0; i < listItems.Count; i++)
		{
			if (listItems[i] != null)
			{
				listItems[i].Target.Destroy();
			}
		}
	}

	public override bool OpenWindow()
	{
		bool isOpen = base.OpenWindow();

		Init();

		return isOpen;
	}

	private void Init()
	{
		LordUser lordUser = LordUserManager.instance.lordUser;
		string lampString = DungeonNightmareManager.instance.GetNightmareLampString();

		// Stamina below maximum shows the first dungeon object with the regular lobby music; full
		// stamina shows the second with the nightmare lobby music.
		if (lordUser.nightmareStamina < lordUser.maxNightmareStamina)
		{
			uiDungeonObj[0].SetActive(true);
			uiDungeonObj[1].SetActive(false);
			SoundManager.PlayBGM(SoundSceneType.Lobby);
		}
		else
		{
			uiDungeonObj[0].SetActive(false);
			uiDungeonObj[1].SetActive(true);
			SoundManager.PlayBGM(SoundSceneType.NightmareLobby);
		}


		uiNightmareLamp.text = string.Format(StringTableManager.GetString(UIText.NightmareLampNumber), lampString, lordUser.maxNightmareStamina);

		listNightmareRegions = DungeonNightmareManager.instance.ListNightmareRegions;
		for (int i = 0; i < listNightmareRegions.Count; i++)
		{
			if (!listHeroID.Contains(listNightmareRegions[i].targetCreature))
			{
				listHeroID.Add(listNightmareRegions[i].targetCreature);
			}
		}
		WidgetGUIPrefabs widget = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		PortraitIconAsPlayer portraitIconObj = widget.playerIconPrefab;
		// The prefab's scale is changed before the scroll view receives it as its item template.
		portraitIconObj.gameObject.transform.localScale = new Vector3(0.95f, 0.95f, 1.0f);
		uiHeroList.Init(listHeroID.Count, UpdateItemsAsDraggable, portraitIconObj.gameObject);

		if (gameObject.activeSelf)
		{
			uiHeroList.UpdateItemCallback();
		}
	}

	/// <summary>
	/// Scroll callback for one portrait. The stored target is first converted with ConvertHexU32.
	/// An invalid result is the merchant, shown from the ID alone. A creature the user lacks is
	/// drawn from its base data and marked absent, and an owned one is drawn from the inventory.
	/// </summary>
	private void UpdateItemsAsDraggable(UIListItem item, int index)
	{
		if (index >= listHeroID.Count)
		{
			item.Target.SetActive(false);
			return;
		}

		int creatureID = DataFunc.ConvertHexU32(listHeroID[index].ToString());


		PortraitIconAsPlayer portraitObj = item.Target.GetComponent<PortraitIconAsPlayer>();
		InventoryCreatureData ICD = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureID);

		if (Global.IsInvalidValue(creatureID))
		{
			// for Merchant. has not creature data.(creature id : -1)
			portraitObj.UpdateDisplayWithCreatureID(creatureID);
		}
		else if (ICD == null)
		{
			CreatureData creatureData = CreatureDataManager.GetData(creatureID);
			portraitObj.UpdateDisplay(creatureData, 1);
			portraitObj.UpdateDisplayAtExist(false);
		}
		else
		{
			portraitObj.UpdateDisplay(ICD);
			portraitObj.UpdateDisplayAtExist(true);
		}

		portraitObj.UpdateDisplayAtInvenMode(true);
		portraitObj.UpdateDisplayAtNameGroup(true);
		portraitObj.HideGene();

		if (!listItems.Contains(item))
		{
			listItems.Add(item);

			// Removing before adding keeps a single OnSelectItem subscription per portrait.
			portraitObj.OnSelectPortraitEvent -= OnSelectItem;
			portraitObj.OnSelectPortraitEvent += OnSelectItem;
		}

		item.Target.SetActive(true);

	}

	private void OnShowNightmareCheckPopup(GameObject go)
	{
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.NightmareCheckPopup);
		NightmareCheckPopup popup = GUIManager.instance.GetWindow<NightmareCheckPopup>(WindowType.NightmareCheckPopup);
		if (popup)
		{
			SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);
			popup.OpenWindow();
		}
	}

	/// <summary>
	/// An unowned portrait only raises an alarm. For an owned one, the dungeon list window is
	/// created and given the hero ID, and only then opened, because its OpenWindow reads that ID to
	/// choose the tab and hero panel.
	/// </summary>
	private void OnSelectItem(PortraitIconBase portrait)
	{
		if (portrait == null)
		{
			return;
		}

		if (!portrait.isExist)
		{
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.NoAppropriateHero));
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			return;
		}
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		CloseWindow();
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.NightmareDungeonList);
		NightmareDungeonListMenuGUI nightmareDungeonList = GUIManager.instance.GetWindow(WindowType.NightmareDungeonList) as NightmareDungeonListMenuGUI;
		nightmareDungeonList.SetNightmareDungeonHeroInfo(portrait.dataID);
		GUIManager.instance.OpenWindow(WindowType.NightmareDungeonList);
	}

	/// <summary>
	/// Closing returns to the world lobby, while the home button goes to the main lobby.
	/// </summary>
	private void OnCloseButtonPressed()
	{
		CloseWindow();
		GUIManager.instance.OpenWindow(WindowType.WorldLobby);
	}

	private void OnHomeButtonPressed()
	{
		CloseWindow();
		GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
	}

}
