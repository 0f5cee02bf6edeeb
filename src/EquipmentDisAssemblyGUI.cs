/*
 * Runs the equipment disassembly screen together with the alchemy-expectation window, which it
 * opens on enable and closes on disable. Inventory selection calls AddSelectEquipment and
 * RemoveSelectEquipment, which keep selectedEquipments in step with that window's selection and
 * switch the start button. Pressing start asks for confirmation when any selected item is Unique,
 * Legend or a set piece; DoDisAssembly then records before-values in the shared result container
 * and sends the ids. On the DisAssembly inventory event, OnEquipInventory opens the InputBreaker
 * window, lays out icons for the disassembled items and starts the alchemy effect.
 * EndAssemblyDirection shows one of two result popups, and closing either one resets the screen
 * and raises the cancel event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EquipmentDisAssemblyGUI : WindowGUI
{
    [SerializeField] private SpriteOnOff uiStartDisAmssembly;
    [SerializeField] private SpriteOnOff uiStartBlockDisAmssembly;
    [SerializeField] private SpriteOnOff uiCloseButton;

    [SerializeField] private GameObject uiRewardParent;
    [SerializeField] private GameObject uiMaterialIconParent;
    [SerializeField] private GameObject uiDirectParent;

    [SerializeField] private ScoreBallEmitter[] uiMaterialScoreBalls;

    [SerializeField] private EquipmentDisAssemblyRewardResultPopup uiRewardResultPoup;
    [SerializeField] private EquipmentDisAssemblyRewardResultPopup uiRewardResultPoupWithEquipments;

    [SerializeField] private EquipmentDisassembleBlockCheckPopup uiDisassembleBlockCheckPopup;

    [SerializeField] private UIButton uiTipButton;

    [SerializeField] private UILabel uiTitle;
    [SerializeField] private UILabel uiDesc;

    /// <summary>
    /// Inventory instance ids chosen for disassembly, without duplicates; AddSelectEquipment turns
    /// the start button On and it goes Off again when the list empties.
    /// </summary>
    private List<long> selectedEquipments = new List<long>();

    /// <summary>
    /// Pool of icon instances, grown by CreateMaterialEquipIcon and reused between runs; icon i
    /// shows the i-th disassembled item, and the pool is destroyed in OnDestroy.
    /// </summary>
    private List<PortraitIconAsEquip> materialEquips = new List<PortraitIconAsEquip>();
    /// <summary>
    /// Spacing unit for the fallback icon position: an icon whose inventory position is invalid is
    /// placed at (264, -792), two gaps right and six gaps down.
    /// </summary>
    private Vector3 gapPosition = new Vector3(132.0f, 132.0f);

    /// <summary>
    /// Grade given to the alchemy window in OnEnable and used by DoDisAssembly for the alchemy item
    /// id and set count, so it has to be set before the window becomes active.
    /// </summary>
    private int _currentShowGrade;

    public delegate void OnDisAssemblySelectCanceltHandler();
    /// <summary>
    /// Raised when the close button clears a selection and after a result popup closes, so other
    /// listeners can drop their own selection state.
    /// </summary>
    public event OnDisAssemblySelectCanceltHandler OnDisAssemblySelectCanceltEvent;

    public int currentShowGrade { get { return _currentShowGrade; } set { _currentShowGrade = value; } }

    /// <summary>
    /// The result popup handlers are added once here and removed in OnDestroy, while the button
    /// handlers are added in OnEnable and removed in OnDisable.
    /// </summary>
    protected override void Awake()
    {
        uiStartDisAmssembly.SetLabel(StringTableManager.GetString(UIText.EquipDoDissemble));
        uiCloseButton.SetLabel(StringTableManager.GetString(UIText.Cancel));
        uiStartBlockDisAmssembly.SetLabel(StringTableManager.GetString(UIText.BlockDisassembleTitle));

        uiRewardResultPoup.OnCloseEvent += OnCloseResultPopup;
        uiRewardResultPoupWithEquipments.OnCloseEvent += OnCloseResultPopup;

        this.uiTitle.text = StringTableManager.GetString(UIText.EquipDisassembleButtonTitle);
        this.uiDesc.text = StringTableManager.GetString(UIText.EquipDisassembleDesc);
    }

    /// <summary>
    /// Opens the alchemy window each time this one becomes active and seeds it with
    /// currentShowGrade; the selection methods look that window up with GetWindow and call it
    /// without a null check.
    /// </summary>
    protected override void OnEnable()
    {
        EquipmentAlchemyExpectGUI equipmentAlchemyExpectGUI = GUIManager.instance.OpenAndReturnWindow(WindowType.EquipmentAlchemyExpect) as EquipmentAlchemyExpectGUI;
        equipmentAlchemyExpectGUI.SetDefaultInfo(currentShowGrade);

        UIEventListener.Get(uiStartBlockDisAmssembly.gameObject).onClick += OnBlockDisAssemblyButtonPressed;
        UIEventListener.Get(uiStartDisAmssembly.gameObject).onClick += OnDisAssemblyButtonPressed;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        UIEventListener.Get(uiTipButton.gameObject).onClick += this.OnTipButtonPressed;
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
    }

    /// <summary>
    /// The singletons and buttons are null-checked because this can run during scene teardown.
    /// </summary>
    protected override void OnDisable()
    {
        if (GUIManager.instance != null)
        {
            GUIManager.instance.CloseWindow(WindowType.EquipmentAlchemyExpect);
        }

        if (uiStartBlockDisAmssembly != null)
        {
            UIEventListener.Get(uiStartBlockDisAmssembly.gameObject).onClick -= OnBlockDisAssemblyButtonPressed;
        }

        if (uiStartDisAmssembly != null)
        {
            UIEventListener.Get(uiStartDisAmssembly.gameObject).onClick -= OnDisAssemblyButtonPressed;
        }

        if (uiCloseButton != null)
        {
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
        }

        if (uiTipButton != null)
        {
            UIEventListener.Get(uiTipButton.gameObject).onClick -= OnTipButtonPressed;
        }

        if(EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
        }
    }

    protected override void Start()
    {
    }

    /// <summary>
    /// Destroys the icons created by CreateMaterialEquipIcon along with this window.
    /// </summary>
    protected override void OnDestroy()
    {
        if (uiRewardResultPoup != null)
        {
            uiRewardResultPoup.OnCloseEvent -= OnCloseResultPopup;
        }

        if (uiRewardResultPoupWithEquipments != null)
        {
            uiRewardResultPoupWithEquipments.OnCloseEvent -= OnCloseResultPopup;
        }

        for (int i = 0; i < materialEquips.Count; i++)
        {
            if (materialEquips[i] != null)
            {
                UtilFunc.Destroy(materialEquips[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Registers OnCloseButtonPressed as the popup back action, which CloseWindow removes, and
    /// resets selection and button states before opening.
    /// </summary>
    public override bool OpenWindow()
    {
        LordInfoGUI lordInfoGui = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGui.InitAsMenu(MenuType.EquipmentDisAssemble);

        InputController.instance.PushPopup(OnCloseButtonPressed, false);

        ClearUpdate();

        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        if (InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnCloseButtonPressed);
        }

        ClearReward();

        return base.CloseWindow();
    }

    /// <summary>
    /// Returns to the initial state: nothing selected, start Off, block-disassemble and cancel On,
    /// the icon area's parent hidden and every pooled icon deactivated; it runs on open and after a
    /// result popup closes.
    /// </summary>
    public void ClearUpdate()
    {
        ClearReward();

        selectedEquipments.Clear();
        uiStartDisAmssembly.state = ButtonState.Off;
        uiStartBlockDisAmssembly.state = ButtonState.On;
        uiCloseButton.state = ButtonState.On;

        uiMaterialIconParent.transform.parent.gameObject.SetActive(false);
        for (int i = 0; i < materialEquips.Count; i++)
        {
            materialEquips[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Duplicate ids are ignored, and the alchemy window decides first: if
    /// SelectAlchemyEquipMeterial returns false, a CancelAlchemyEquip inventory event is raised for
    /// the id and it is not added.
    /// </summary>
    public void AddSelectEquipment(long id)
    {
        if (selectedEquipments.Contains(id))
        {
            return;
        }

        EquipmentAlchemyExpectGUI gui = GUIManager.instance.GetWindow(WindowType.EquipmentAlchemyExpect) as EquipmentAlchemyExpectGUI;
        if (gui.SelectAlchemyEquipMeterial(id) == false)
        {
            EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.CancelAlchemyEquip, id, true);
            return;
        }

        selectedEquipments.Add(id);
        uiStartDisAmssembly.state = ButtonState.On;
    }

    /// <summary>
    /// The alchemy window is told to unselect the id even when it was not in selectedEquipments.
    /// </summary>
    public void RemoveSelectEquipment(long id)
    {
        selectedEquipments.Remove(id);

        if (selectedEquipments.Count == 0)
        {
            uiStartDisAmssembly.state = ButtonState.Off;
        }

        EquipmentAlchemyExpectGUI gui = GUIManager.instance.GetWindow(WindowType.EquipmentAlchemyExpect) as EquipmentAlchemyExpectGUI;
        gui.UnselectAlchemyEquipMeterial(id);
    }

    private void ClearReward()
    {

    }

    /// <summary>
    /// Grows the pool to at least max icons and never shrinks it: a pool of 2 with max 5 gets three
    /// new inactive icons at 0.95 scale, and a pool of exactly max runs the loop zero times.
    /// </summary>
    private void CreateMaterialEquipIcon(int max)
    {
        if (materialEquips.Count > max)
        {
            return;
        }

        WidgetGUIPrefabs widgetGuiPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        PortraitIconAsEquip iconPrefab = widgetGuiPrefabs.equipIconPrefab;
        for (int i = materialEquips.Count; i < max; i++)
        {
            PortraitIconAsEquip equipIcon = Instantiate(iconPrefab) as PortraitIconAsEquip;
            UtilFunc.SetTransform(equipIcon.gameObject, uiMaterialIconParent.transform, iconPrefab.transform);

            equipIcon.gameObject.transform.localScale = new Vector3(0.95f, 0.95f, 1.0f);
            equipIcon.gameObject.SetActive(false);

            materialEquips.Add(equipIcon);
        }
    }

    /// <summary>
    /// Acts as a two-step cancel and also serves as the back action: with a selection it clears it,
    /// turns start Off, raises the cancel event and tells the alchemy window; with nothing selected
    /// it passes the press to the lord info frame's close handler.
    /// </summary>
    private void OnCloseButtonPressed(GameObject go)
    {
        if (selectedEquipments.Count > 0)
        {
            selectedEquipments.Clear();
            uiStartDisAmssembly.state = ButtonState.Off;

            if (OnDisAssemblySelectCanceltEvent != null)
            {
                OnDisAssemblySelectCanceltEvent();
            }

            EquipmentAlchemyExpectGUI gui = GUIManager.instance.GetWindow(WindowType.EquipmentAlchemyExpect) as EquipmentAlchemyExpectGUI;
            gui.OnDisAssemblySelectCancel();
        }
        else
        {
            LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
            lordInfoGUI.OnCloseButtonPressed(go);
        }
    }

    /// <summary>
    /// Closes the equipment menu's popup window before showing the block check popup, which is
    /// shown only if one is assigned.
    /// </summary>
    private void OnBlockDisAssemblyButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        EquipmentMenuGUI equipmentMenuGUI = GUIManager.instance.GetWindow<EquipmentMenuGUI>(WindowType.EquipmentMenu);
        equipmentMenuGUI.ClosePopupWindow();

        if (uiDisassembleBlockCheckPopup != null)
        {
            uiDisassembleBlockCheckPopup.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Copies the ids to an array first because RemoveSelectEquipment removes from
    /// selectedEquipments, which cannot change while it is being enumerated.
    /// </summary>
    public void ResetSelectedItem()
    {
        long[] resetData = new long[selectedEquipments.Count];
        selectedEquipments.CopyTo(resetData);

        foreach(long instanceID in resetData)
        {
            this.RemoveSelectEquipment(instanceID);
        }
    }

    /// <summary>
    /// While the start button is Off the press only shows a message. Otherwise the scan stops at
    /// the first Unique, Legend or set item, so a selection of [Normal, Legend] sets check on the
    /// second item and goes through an OK/Cancel box whose OK runs DoDisAssembly.
    /// </summary>
    private void OnDisAssemblyButtonPressed(GameObject go)
    {
        if (this.uiStartDisAmssembly.state == ButtonState.Off)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedDisAssemblyMaterial);
            return;
        }

        InventoryEquipmentData item = null;
        bool check = false;
        for (int i = 0; i < selectedEquipments.Count; ++i)
        {
            item = InventoryEquipmentManager.instance.GetItem(selectedEquipments[i]);
            EquipQuality quality = (EquipQuality)item.data.quality;

            if (quality == EquipQuality.Unique
                || quality == EquipQuality.Legend)
            {
                check = true;
                break;
            }

            if (item.isSetEquip())
            {
                check = true;
                break;
            }
        }

        if (check)
        {
            MessageBoxData messageBoxData = new MessageBoxData();
            messageBoxData.messageText = StringTableManager.GetString(ClientMessage.ConfirmDIsAssembly);
            messageBoxData.warningMessage = StringTableManager.GetString(ClientMessage.ConfirmDisAssemblyMaterialHigherQuality);
            messageBoxData.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
            messageBoxData.OnResultHandler += OnCofirmDisAssembly;

            MessageBoxManager.instance.RequestOpen(ref messageBoxData);
        }
        else
        {
            DoDisAssembly();
        }
    }

    /// <summary>
    /// Any result other than OK drops the request and leaves the selection as it is.
    /// </summary>
    private void OnCofirmDisAssembly(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
        {
            return;
        }

        this.DoDisAssembly();
    }

    /// <summary>
    /// Stores the grade, the current alchemy item count and the alchemy set count in the shared
    /// result container, raises InitAlchemy and then sends the selected ids; OnEquipInventory reads
    /// the same container when the DisAssembly event arrives.
    /// </summary>
    public void DoDisAssembly()
    {
        EquipmentDisAssemblyResult disassemblyResult = ItemTransfromResultContainer.instance.equipmentDisAssemblyResult;

        AlchemyTable alchemyTable = AlchemyTableManager.GetDataWithValue(0, this.currentShowGrade);
        int itemId = ItemManager.instance.GetAlchemyItemID(this.currentShowGrade);

        disassemblyResult.equipGrade = currentShowGrade;
        disassemblyResult.beforAlchemyPoint = InventoryItemManager.instance.GetItemCount(itemId);
        disassemblyResult.beforAlchemyCount = LordUserManager.instance.lordUser.GetAlcemySetCount(currentShowGrade);

        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.InitAlchemy, -1, true);

        NetworkManager.instance.SendDisAssemblyEquipment(selectedEquipments);
    }

    /// <summary>
    /// Reacts only to DisAssembly events: it opens the InputBreaker window, turns start and cancel
    /// Off, makes sure the pool has one icon per result, places the icons and fills them, then
    /// starts the effect; EndAssemblyDirection closes the InputBreaker.
    /// </summary>
    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent != EquipInventoryEventType.DisAssembly)
        {
            return;
        }

        GUIManager.instance.OpenWindow(WindowType.InputBreaker);
        this.uiStartDisAmssembly.state = ButtonState.Off;
        this.uiCloseButton.state = ButtonState.Off;

        EquipmentDisAssemblyResult disassemblyResult = ItemTransfromResultContainer.instance.equipmentDisAssemblyResult;
        this.CreateMaterialEquipIcon(disassemblyResult.disassembles.Count);

        Vector3 offset = Vector3.zero;
        for (int i = 0; i < disassemblyResult.disassembles.Count; ++i)
        {
            DisassemblyRewardResult drr = disassemblyResult.disassembles[i];
            if (Global.IsInvalidValue(drr.position_inventory.x))
            {
                offset.x = gapPosition.x * 2.0f;
                offset.y = -1.0f * gapPosition.y * 6.0f;
            }
            else
            {
                offset = drr.position_inventory;
            }

            PortraitIconAsEquip tempEquip = materialEquips[i];
            tempEquip.transform.localPosition = offset;
            tempEquip.gameObject.SetActive(true);
        }

        // Each icon shows the table row for equip_id, the grade with the result's enchant count,
        // and the row's quality with the result's transcend flag.
        for (int i = 0; i < disassemblyResult.disassembles.Count; ++i)
        {
            DisassemblyRewardResult drr = disassemblyResult.disassembles[i];
            SmeltMaterialType smeltType = GameRule.instance.GetSmeltType(drr.smelt_item_id);
            OptionChangeStoneType changeType = GameRule.instance.GetOptionChangeStoneType(drr.convert_item_id);

            PortraitIconAsEquip tempEquip = materialEquips[i];

            EquipTable equipTable = EquipTableManager.GetData(drr.equip_id);
            tempEquip.UpdateDisplay(equipTable);
            tempEquip.UpdateDisplayAtGradeWithEnchant(equipTable.equipGrade, drr.equip_enchant_count);
            tempEquip.UpdateDisplayAtQuality((EquipQuality)equipTable.quality, drr.isTranscend);
        }

        StartAssemblyDirection();
    }

    public void StartAssemblyDirection()
    {
        EquipmentAlchemyExpectGUI equipmentAlchemyExpectGUI = GUIManager.instance.GetWindow(WindowType.EquipmentAlchemyExpect) as EquipmentAlchemyExpectGUI;
        equipmentAlchemyExpectGUI.StartNewAlchemyEffect();
    }

    /// <summary>
    /// Shows the popup with equipment when equipInstanceList is not empty and the plain popup
    /// otherwise, then closes the InputBreaker opened in OnEquipInventory.
    /// </summary>
    public void EndAssemblyDirection()
    {
        EquipmentDisAssemblyResult disassemblyResult = ItemTransfromResultContainer.instance.equipmentDisAssemblyResult;
        if (disassemblyResult.equipInstanceList.Count > 0)
        {
            uiRewardResultPoupWithEquipments.OpenWindow();
            uiRewardResultPoupWithEquipments.UpdateDisplay();
        }
        else
        {
            uiRewardResultPoup.OpenWindow();
            uiRewardResultPoup.UpdateDisplay();
        }

        GUIManager.instance.CloseWindow(WindowType.InputBreaker);
    }

    /// <summary>
    /// Waits 1.5 seconds, refreshes the plain popup if it is open and the equipment popup
    /// otherwise, then closes the InputBreaker.
    /// </summary>
    private IEnumerator OpenResultPopup()
    {
        yield return new WaitForSeconds(1.5f);
        if (uiRewardResultPoup.isOpened)
        {
            uiRewardResultPoup.UpdateDisplay();
        }
        else
        {
            uiRewardResultPoupWithEquipments.UpdateDisplay();
        }

        GUIManager.instance.CloseWindow(WindowType.InputBreaker);
    }

    private void OnCloseResultPopup()
    {
        EndDisAssembly();
    }

    /// <summary>
    /// Closing either result popup resets the screen and raises the cancel event, as the close
    /// button does when something is selected.
    /// </summary>
    private void EndDisAssembly()
    {
        ClearUpdate();

        if (OnDisAssemblySelectCanceltEvent != null)
        {
            OnDisAssemblySelectCanceltEvent();
        }
    }

    private void OnTipButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        string message = StringTableManager.GetString(TipMessage.EquipmentDisAssembly);
        AlarmManager.instance.AlarmTipMessage(message);
    }

    public GameObject disassembleButtonGo
    {
        get
        {
            return uiStartDisAmssembly.gameObject;
        }
    }

    /// <summary>
    /// Returns the OK button only while the plain popup is open; it is null at all other times,
    /// including while the equipment popup is shown.
    /// </summary>
    public GameObject popUpOkGo 
    { 
        get
        {
            return uiRewardResultPoup.isOpened ? uiRewardResultPoup.uiButtonOkGo : null;
        }
    }
}
