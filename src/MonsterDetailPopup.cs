/*
 * Shows a monster's portrait, name, description, the experience it gives as an ingredient and its
 * sell price. The monster is either an owned inventory entry or a creature type at a given level.
 * Both UpdateDisplay methods store the select mode and the source data, then call
 * DecideWindowShape. That builds the icon, fills the labels, picks the buttons and frames for the
 * mode, and opens the window. The dungeon search button leads through confirmation message boxes
 * to the dungeon list for the monster's source region. The sell button sends a sell request, and
 * the completion event closes the window. A gacha display plays a scale tween when the window
 * opens and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterDetailPopup : WindowGUI // 몬스터 아이템
{
    #region Variable

    [SerializeField]
    private GameObject uiIconParent;
    [SerializeField]
    private GameObject uiBackground;
    [SerializeField]
    private GameObject uiDialogFrame;
    [SerializeField]
    private GameObject uiDialogFrame2;
    [SerializeField]
    private UILabel uiMonsterName;
    [SerializeField]
    private UILabel uiDesc;
    [SerializeField]
    private UILabel uiSellGold;
    [SerializeField]
    private UILabel uiGetEXP;

    [SerializeField]
    private SpriteOnOff uiDungeonSearchButton;
    [SerializeField]
    private SpriteOnOff uiSellButton;

    [SerializeField]
    private UIButton uiCloseButton;
    [SerializeField]
    private UIButton uiOKButton;
    [SerializeField]
    private UISprite uiTouchBackground;

    private PopupScaleTween popupTween;

    [SerializeField]
    private UILabel uiGetEXPTitle;
    [SerializeField]
    private UILabel uiSellTitle;

    private PortraitIconAsMonster monsterIcon;

    /// <summary>
    /// Set only for an owned monster. When it is null, selling is switched off and the info comes
    /// from curMonsterData and an explicit level.
    /// </summary>
    private InventoryMonsterData curMonsterInvenData = null;
    private CreatureData curMonsterData = null;

    [HideInInspector]
    private InventorySelectModeType _currentInventoryModeType;
    public InventorySelectModeType currentInventoryModeType { get { return _currentInventoryModeType; } }

    /// <summary>
    /// Selects the tweened open and the delayed close. Only UpdateDisplayAsInstanceID can set it to
    /// true.
    /// </summary>
    private bool isShowGacha = false;

    public delegate void OnDungeonSearchHandler();
    public event OnDungeonSearchHandler OnDungeonSearchEvent;

    /// <summary>
    /// Carries the dungeon chosen in OnDungeonSearchButtonsPressed over to
    /// OnConfirmMoveForMaterial, which runs later from the message box result. Its starting value
    /// is -1.
    /// </summary>
    private int materialDungeonID = -1;

    #endregion

    #region System

    /// <summary>
    /// The window listens for sell completion only while it is enabled. Any OnSellShopItem raised
    /// in that time closes it.
    /// </summary>
    protected override void OnEnable()
    {
        EventGenerator.instance.OnSellShopItem += OnCompleteSellMonsterItem;
    }

    protected override void OnDisable()
    {
        EventGenerator.instance.OnSellShopItem -= OnCompleteSellMonsterItem;
    }

    /// <summary>
    /// Labels and click handlers are set up once here and removed in OnDestroy, not on each enable
    /// and disable.
    /// </summary>
    protected override void Start()
    {
        uiDungeonSearchButton.SetLabel(StringTableManager.GetString(UIText.SearchDungeon));
        uiOKButton.titleText = StringTableManager.GetString(UIText.OK);
        uiSellButton.SetOffLabel(StringTableManager.GetString(UIText.CommonSell));
        uiSellButton.SetOnLabel(StringTableManager.GetString(UIText.CommonSell));

        uiGetEXPTitle.text = StringTableManager.GetString(UIText.GettingEXP);
        uiSellTitle.text = StringTableManager.GetString(UIText.CellPriceGold);

        UIEventListener.Get(uiDungeonSearchButton.gameObject).onClick += OnDungeonSearchButtonsPressed;
        UIEventListener.Get(uiSellButton.gameObject).onClick += OnSellButtonsPressed;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnOkButtonsPressed;
        UIEventListener.Get(uiOKButton.gameObject).onClick += OnOkButtonsPressed;
    }

    protected override void OnDestroy()
    {
        if (uiDungeonSearchButton != null)
        {
            UIEventListener.Get(uiDungeonSearchButton.gameObject).onClick -= OnDungeonSearchButtonsPressed;
        }

        if (uiSellButton != null)
        {
            UIEventListener.Get(uiSellButton.gameObject).onClick -= OnSellButtonsPressed;
        }

        if (uiCloseButton != null)
        {
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnOkButtonsPressed;
        }

        if (uiOKButton != null)
        {
            UIEventListener.Get(uiOKButton.gameObject).onClick -= OnOkButtonsPressed;
        }
    }

    /// <summary>
    /// Each open pushes OnOkButtonsPressed onto the popup stack and subscribes the touch background
    /// to it. CloseWindow undoes both, so back input and background taps act like OK while the
    /// window is open.
    /// </summary>
    public override bool OpenWindow()
    {
        InputController.instance.PushPopup(OnOkButtonsPressed);

        if (uiTouchBackground != null)
        {
            UIEventListener.Get(uiTouchBackground.gameObject).onClick += OnOkButtonsPressed;
        }

        if (isShowGacha)
        {
            // The tween component is added the first time a gacha display opens and is kept
            // afterwards. PlayReOpen is used instead of PlayOpen when isOpened is already true.
            if (popupTween == null)
            {
                popupTween = gameObject.AddComponent<PopupScaleTween>();
            }
            if (isOpened == false)
            {
                popupTween.PlayOpen();
            }
            else
            {
                popupTween.PlayReOpen();
            }
        }

        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        if (uiTouchBackground != null)
        {
            UIEventListener.Get(uiTouchBackground.gameObject).onClick -= OnOkButtonsPressed;
        }

        if (InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnOkButtonsPressed);
        }

        return base.CloseWindow();
    }
    #endregion

    public void UpdateDisplayAsInstanceID(InventorySelectModeType selectMode, long monsterInvenDataID, bool isGacha = false)
    {
        isShowGacha = isGacha;
        _currentInventoryModeType = selectMode;

        curMonsterInvenData = InventoryMonsterManager.instance.GetItem(monsterInvenDataID);
        // The GetItem result is dereferenced at once, so the id must name an existing inventory
        // monster.
        curMonsterData = curMonsterInvenData.data;

        DecideWindowShape(curMonsterInvenData.level);
    }

    public void UpdateDisplayAsCreatureDataID(InventorySelectModeType selectMode, int monsterCreatureID, int level = 1)
    {
        isShowGacha = false;
        _currentInventoryModeType = selectMode;

        curMonsterInvenData = null;
        // Clearing the inventory entry makes UpdateInfo use creature data with the given level. It
        // also makes DecideWindowShape switch selling off.
        curMonsterData = CreatureDataManager.GetData(monsterCreatureID);

        DecideWindowShape(level);
    }

    /// <summary>
    /// Ingredient mode shows only OK, with both action buttons off and hidden. Simple and
    /// DetailInfoWithoutFunction hide all three buttons, use the second frame and move the window
    /// to y -36.5. Of those two, Simple also hides the background. Any other mode shows dungeon
    /// search and sell, turned on, with OK hidden and y at 0.
    /// </summary>
    private void DecideWindowShape(int level)
    {
        CreateIcon();
        UpdateInfo(level);

        if (_currentInventoryModeType == InventorySelectModeType.Ingredient)
        {
            uiDungeonSearchButton.state = ButtonState.Off;
            uiSellButton.state = ButtonState.Off;

            uiDungeonSearchButton.gameObject.SetActive(false);
            uiSellButton.gameObject.SetActive(false);
            uiOKButton.gameObject.SetActive(true);

            uiBackground.SetActive(true);
            uiDialogFrame.SetActive(true);
            uiDialogFrame2.SetActive(false);

            transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
        }
        else if (_currentInventoryModeType == InventorySelectModeType.Simple || _currentInventoryModeType == InventorySelectModeType.DetailInfoWithoutFunction)
        {
            uiDungeonSearchButton.gameObject.SetActive(false);
            uiSellButton.gameObject.SetActive(false);
            uiOKButton.gameObject.SetActive(false);

            if (_currentInventoryModeType == InventorySelectModeType.Simple)
            {
                uiBackground.SetActive(false);
            }
            else
            {
                uiBackground.SetActive(true);
            }
            uiDialogFrame.SetActive(false);
            uiDialogFrame2.SetActive(true);

            transform.localPosition = new Vector3(transform.localPosition.x, -36.5f, transform.localPosition.z);
        }
        else
        {
            uiDungeonSearchButton.state = ButtonState.On;
            uiSellButton.state = ButtonState.On;

            uiDungeonSearchButton.gameObject.SetActive(true);
            uiSellButton.gameObject.SetActive(true);
            uiOKButton.gameObject.SetActive(false);

            uiBackground.SetActive(true);
            uiDialogFrame.SetActive(true);
            uiDialogFrame2.SetActive(false);

            transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
        }

        // This runs after the mode branch and overrides it. The sell button can stay visible but
        // turned off, and OnSellButtonsPressed then ignores it.
        if (curMonsterInvenData == null)
        {
            uiSellButton.state = ButtonState.Off;
        }

        OpenWindow();
    }

    private void CreateIcon()
    {
        if (monsterIcon != null)
            return;

        WidgetGUIPrefabs guiPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

        monsterIcon = Instantiate(guiPrefabs.monsterIconPrefab) as PortraitIconAsMonster;
        UtilFunc.SetTransform(monsterIcon.gameObject, uiIconParent.transform, guiPrefabs.monsterIconPrefab.transform);
        monsterIcon.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The icon is drawn from the inventory entry when there is one, and otherwise from creature
    /// data plus level. The EXP rule also gets curMonsterInvenData, which may be null here.
    /// </summary>
    private void UpdateInfo(int level)
    {
        if (curMonsterInvenData != null)
        {
            monsterIcon.UpdateDisplay(curMonsterInvenData);
        }
        else
        {
            monsterIcon.UpdateDisplay(curMonsterData, level);
        }

        uiMonsterName.text = curMonsterData.name;
        uiDesc.text = curMonsterData.description;

        int getEXP = GameRule.GetEXPAsMonsterIngredient(level, curMonsterData.creatureId, JobType.None, curMonsterInvenData);
        uiGetEXP.text = string.Format(StringTableManager.GetString(UIText.StatInteger), getEXP);

        // The sell price depends only on level.
        int sellPrice = GameRule.instance.GetMonsterSellPrice(level);
        uiSellGold.text = string.Format(StringTableManager.GetString(UIText.StatInteger), sellPrice);
    }

    #region Handler

    private void OnDungeonSearchButtonsPressed(GameObject go)
    {
        // This mode hides the button. A press that still arrives only plays the cancel sound.
        if (_currentInventoryModeType == InventorySelectModeType.Ingredient)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        MessageBoxData messageBoxData = new MessageBoxData();
        int dungeonID = GameRule.GetDungeonIDAsGetMonster(curMonsterData.creatureId);

        // When no dungeon yields this monster, a single-OK notice is shown and nothing else
        // happens.
        if (Global.IsInvalidValue(dungeonID) == true)
        {
            messageBoxData.messageText = StringTableManager.GetString(ClientMessage.NoneDungeonForGetMonster);
            messageBoxData.messageBoxButtonType = MessageBoxShowType.OK;
            MessageBoxManager.instance.RequestOpen(ref messageBoxData);
            return;
        }

        DungeonData data = DungeonDataManager.GetData(dungeonID);
        RegionData regionData = RegionDataManager.GetData(data.regionId);

        string regionName = regionData.regionName;
        string dungeonNum = data.dgNo.ToString();
        string dungeonName = data.dgName;
        RegionType regionType = (RegionType)regionData.regionType;

        string message = string.Empty;

        // LostIsland and DailyDungeon regions are offered even when PossibleEnterDungeon fails.
        // Their menu locks are checked later, in OnConfirmMoveForMaterial.
        if (GameRule.PossibleEnterDungeon(dungeonID) || regionType == RegionType.LostIsland || regionType == RegionType.DailyDungeon)
        {
            // Utilization values 0 and 1 get fixed messages. Any other value formats the region
            // name, dungeon number and dungeon name into the material message.
            if (curMonsterData.utilization == 0)
            {
                message = StringTableManager.GetString(ClientMessage.ConfirmMoveForRebirthGolem);
            }
            else if (curMonsterData.utilization == 1)
            {
                message = StringTableManager.GetString(ClientMessage.ConfirmMoveForRebirthCuCu);
            }
            else
            {
                message = string.Format(StringTableManager.GetString(ClientMessage.ConfirmMoveForMaterial), regionName, dungeonNum, dungeonName);
            }

            messageBoxData.messageText = message;
            messageBoxData.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
            messageBoxData.OnResultHandler += OnConfirmMoveForMaterial;
            MessageBoxManager.instance.RequestOpen(ref messageBoxData);

            // Stored so that OnConfirmMoveForMaterial knows which dungeon to look up when the
            // player confirms.
            materialDungeonID = dungeonID;
        }
        else
        {
            // The dungeon is not enterable, so the player gets only an OK notice naming it, and
            // nothing is stored.
            message = string.Format(StringTableManager.GetString(ClientMessage.DidNotClearDungeonForMaterial), regionName, dungeonNum, dungeonName);
            messageBoxData.messageText = message;
            messageBoxData.messageBoxButtonType = MessageBoxShowType.OK;
            MessageBoxManager.instance.RequestOpen(ref messageBoxData);
        }
    }

    /// <summary>
    /// Runs on the move confirmation and ignores any result but OK. DailyDungeon needs its menu
    /// unlocked and a valid event region. Without the event region, the player is offered the daily
    /// dungeon info popup instead. LostIsland needs only its menu unlocked. Other regions go
    /// straight through.
    /// </summary>
    private void OnConfirmMoveForMaterial(MessageBoxResult result)
    {
        if (result.resultType != ResultType.OK)
        {
            return;
        }

        DungeonData dungeonData = DungeonDataManager.GetData(materialDungeonID);
        RegionData regionData = RegionDataManager.GetData(dungeonData.regionId);
        RegionType regionType = (RegionType)regionData.regionType;

        string message = string.Empty;
        MessageBoxData messageBoxData = new MessageBoxData();
        if (regionType == RegionType.DailyDungeon)
        {
            if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.DailyDungeon) == false)
            {
                message = StringTableManager.GetString(MenuLockType.DailyDungeon);
                messageBoxData.messageText = message;
                messageBoxData.messageBoxButtonType = MessageBoxShowType.OK;
                MessageBoxManager.instance.RequestOpen(ref messageBoxData);
                return;
            }

            GameEventInfo dummy;
            if (EventManager.instance.IsValidEventRegion(regionData.regionId, out dummy) == false)
            {
                // Stays empty for utilization values other than 0 and 1.
                string eventMessage = string.Empty;
                if (curMonsterData.utilization == 0)
                {
                    eventMessage = StringTableManager.GetString(ClientMessage.NoEventRebirthGolem);
                }
                else if (curMonsterData.utilization == 1)
                {
                    eventMessage = StringTableManager.GetString(ClientMessage.NoEventCooCoo);
                }

                messageBoxData.messageText = eventMessage;
                messageBoxData.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
                messageBoxData.OnResultHandler += OnConfirmOpenDailyInfoPopup;
                MessageBoxManager.instance.RequestOpen(ref messageBoxData);
                return;
            }
        }
        else if (regionType == RegionType.LostIsland)
        {
            if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.LostIsland) == false)
            {
                message = StringTableManager.GetString(MenuLockType.LostIsland);
                messageBoxData.messageText = message;
                messageBoxData.messageBoxButtonType = MessageBoxShowType.OK;
                MessageBoxManager.instance.RequestOpen(ref messageBoxData);
                return;
            }
        }

        // Past every check, the window closes before the search event fires and the dungeon list
        // opens. The target dungeon is set before the list is entered.
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();

        // Copying the event to a local keeps the null check and the call on the same handler list.
        OnDungeonSearchHandler handler = OnDungeonSearchEvent;
        if (handler != null)
        {
            handler();
        }

        DungeonManager.instance.targetMaterialDungeonID = materialDungeonID;
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonList(dungeonData.regionId);
    }

    private void OnConfirmOpenDailyInfoPopup(MessageBoxResult result)
    {
        if (result.resultType != ResultType.OK)
        {
            return;
        }

        // The popup is first created through a GUI event and then opened by GUIManager.
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DailyDungeoninfoPopup);
        GUIManager.instance.OpenWindow(WindowType.DailyDungeoninfoPopup);
    }

    private void OnSellButtonsPressed(GameObject go)
    {
        // Off means Ingredient mode or no inventory entry. Returning here keeps the null
        // curMonsterInvenData from being read below.
        if (uiSellButton.state == ButtonState.Off)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        MessageBoxData messageBoxData = new MessageBoxData();
        // The RebirthMaterial, TakeEXP and DevilSoul types add a warning line to the box. Other
        // types get only the plain confirmation.
        MonsterUtilType monsterUtilType = (MonsterUtilType)curMonsterInvenData.data.utilization;
        switch (monsterUtilType)
        {
            case MonsterUtilType.RebirthMaterial:
            case MonsterUtilType.TakeEXP:
            case MonsterUtilType.DevilSoul:
                {
                    messageBoxData.warningMessage = StringTableManager.GetString(UIText.SelectSellMonsterConfirmWarning);
                }
                break;
        }

        // The count is always 1, and the price uses the same level-based rule as the label.
        messageBoxData.messageText = string.Format(StringTableManager.GetString(UIText.SelectSellMonsterConfirm), 1, GameRule.instance.GetMonsterSellPrice(curMonsterInvenData.level));
        messageBoxData.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
        messageBoxData.OnResultHandler += OnMessageRecieve;
        MessageBoxManager.instance.RequestOpen(ref messageBoxData);
    }


    private void OnMessageRecieve(MessageBoxResult result)
    {
        if (result.resultType == ResultType.OK)
        {
            // Sends one instance id. The window closes only when OnSellShopItem arrives, not here.
            List<long> sellIDs = new List<long>();
            sellIDs.Add(curMonsterInvenData.instanceId);

            NetworkManager.instance.SendShopSell(SellItemType.mon, sellIDs);
        }
    }

    private void OnCompleteSellMonsterItem()
    {
        CloseWindow();
    }

    /// <summary>
    /// Shared by the OK button, the close button, the touch background and back input from the
    /// popup stack.
    /// </summary>
    private void OnOkButtonsPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        if (isShowGacha == true)
        {
            StartCoroutine(IECloseWindow());
        }
        else
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// popupTween exists here because OpenWindow adds it whenever isShowGacha is true. Waiting
    /// closeTweenDuration lets the close animation finish before the window is closed.
    /// </summary>
    private IEnumerator IECloseWindow()
    {
        popupTween.PlayClose();
        yield return new WaitForSeconds(popupTween.closeTweenDuration);

        CloseWindow();
    }

    #endregion
}
