using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selling (taking apart) runes for gold (WindowType.RuneDisAssembly), opened by the rune
/// inventory's sell button: the player picks runes in the equipment menu's rune inventory, or
/// checks rune grades for a bulk pick, confirms and sells them (NetworkManager.SendShopSell with
/// the rune kind). The reply shows the runes sold and the gold gained; its OK lets the menu show the
/// rune inventory again.
/// </summary>
public class RuneDisAssemblyGUI : WindowGUI
{
    public delegate void OnDisAssemblySelectCanceltHandler();

    /// <summary>
    /// The picks were dropped (cancel, or after a sale): the menu clears its inventory selection.
    /// </summary>
    public event OnDisAssemblySelectCanceltHandler OnDisAssemblySelectCanceltEvent;

    /// <summary>
    /// At most this many runes are sold at once.
    /// </summary>
    public const int MaxSelectCount = 25;

    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiDescLabel;
    [SerializeField] private UILabel uiSelectCountLabel;
    [SerializeField] private UIButton uiStartButton;
    [SerializeField] private UIButton uiBlockButton;
    [SerializeField] private UIButton uiCloseButton;
    [SerializeField] private GameObject uiResultGroup;
    [SerializeField] private UILabel uiResultLabel;
    [SerializeField] private UIButton uiResultOkButton;
    [SerializeField] private EquipmentDisassembleBlockCheckPopup uiBlockCheckPopup;

    private int _currentShowGrade;
    private List<long> selectedRunes = new List<long>();
    private bool isWaitingResult;
    private int goldBeforeSell;

    protected override WindowType windowType { get { return WindowType.RuneDisAssembly; } }

    /// <summary>
    /// The tab the menu shows (the rune tab); set before the window opens.
    /// </summary>
    public int currentShowGrade
    {
        get { return _currentShowGrade; }
        set { _currentShowGrade = value; }
    }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.RuneDisassembleTitle);
        uiDescLabel.text = StringTableManager.GetString(UIText.RuneDisassembleDesc);
        uiStartButton.titleText = StringTableManager.GetString(UIText.RuneSellButton);
        uiBlockButton.titleText = StringTableManager.GetString(UIText.BlockDisassembleTitle);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Cancel);
        uiResultOkButton.titleText = StringTableManager.GetString(UIText.OK);
        uiBlockCheckPopup.isRuneMode = true;

        UIEventListener.Get(uiStartButton.gameObject).onClick += OnStartButtonPressed;
        UIEventListener.Get(uiBlockButton.gameObject).onClick += OnBlockButtonPressed;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        UIEventListener.Get(uiResultOkButton.gameObject).onClick += OnResultOkButtonPressed;
    }

    /// <summary>
    /// The back key is registered by OpenWindow (it cancels as the close button does).
    /// </summary>
    protected override void OnEnable()
    {
        EventGenerator.instance.OnRuneInventory += OnRuneInventory;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnRuneInventory -= OnRuneInventory;
        }
    }

    public override bool OpenWindow()
    {
        LordInfoGUI lordInfoGui = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGui.InitAsMenu(MenuType.Rune);
        InputController.instance.PushPopup(OnCloseButtonPressed, false);

        selectedRunes.Clear();
        isWaitingResult = false;
        uiResultGroup.SetActive(false);
        uiBlockCheckPopup.gameObject.SetActive(false);
        UpdateDisplay();
        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        if (InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnCloseButtonPressed);
        }
        selectedRunes.Clear();
        isWaitingResult = false;
        return base.CloseWindow();
    }

    /// <summary>
    /// Takes a pick from the inventory; a locked or fitted rune, or one past the limit, is refused
    /// and taken off the inventory's selection again.
    /// </summary>
    public void AddSelectRune(long id)
    {
        if (selectedRunes.Contains(id))
        {
            return;
        }

        InventoryRuneData runeData = InventoryRuneManager.instance.GetItem(id);
        ClientMessage? refusal = null;
        if (runeData == null)
        {
            refusal = ClientMessage.RuneNotFound;
        }
        else if (runeData.isWeared())
        {
            refusal = ClientMessage.DisAssemblyWornRune;
        }
        else if (runeData.IsDisAssemblyLock())
        {
            refusal = ClientMessage.DisAssemblyLockedRune;
        }
        else if (selectedRunes.Count >= MaxSelectCount)
        {
            refusal = ClientMessage.DisAssemblySelectFull;
        }

        if (refusal.HasValue)
        {
            AlarmManager.instance.AlarmClientMessage(refusal.Value);
            EquipmentMenuGUI menu = GUIManager.instance.GetWindow<EquipmentMenuGUI>(WindowType.EquipmentMenu);
            if (menu != null && menu.rightRuneInventory != null)
            {
                menu.rightRuneInventory.CancelSelectItem(id);
            }
            return;
        }

        selectedRunes.Add(id);
        UpdateDisplay();
    }

    public void RemoveSelectRune(long id)
    {
        if (selectedRunes.Remove(id))
        {
            UpdateDisplay();
        }
    }

    public void ResetSelectedItem()
    {
        selectedRunes.Clear();
        UpdateDisplay();
    }

    /// <summary>
    /// Asks to sell the picked runes (nothing picked: says so), then sends the sale.
    /// </summary>
    public void DoDisAssembly()
    {
        if (isWaitingResult)
        {
            return;
        }
        if (selectedRunes.Count == 0)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedRuneDisAssemblyMaterial);
            return;
        }

        MessageBoxData data = new MessageBoxData();
        data.SetMessageBoxData(string.Format(StringTableManager.GetString(ClientMessage.ConfirmRuneSell), selectedRunes.Count),
            OnConfirmDisAssembly, MessageBoxShowType.OK_CANCEL);
        MessageBoxManager.instance.RequestOpen(ref data);
    }

    private void OnConfirmDisAssembly(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK || selectedRunes.Count == 0 || isWaitingResult)
        {
            return;
        }

        LordUser user = LordUserManager.instance.lordUser;
        goldBeforeSell = user != null ? user.gold : 0;
        isWaitingResult = true;
        UpdateDisplay();
        NetworkManager.instance.SendShopSell(SellItemType.rune, new List<long>(selectedRunes));
    }

    private void UpdateDisplay()
    {
        uiSelectCountLabel.text = string.Format(StringTableManager.GetString(UIText.EquipAlchemySelectFormat), selectedRunes.Count, MaxSelectCount);
        uiStartButton.isEnabled = selectedRunes.Count > 0 && !isWaitingResult;
        uiBlockButton.isEnabled = !isWaitingResult;
    }

    private void OnStartButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        DoDisAssembly();
    }

    private void OnBlockButtonPressed(GameObject go)
    {
        if (isWaitingResult)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        EquipmentMenuGUI menu = GUIManager.instance.GetWindow<EquipmentMenuGUI>(WindowType.EquipmentMenu);
        menu.ClosePopupWindow();
        uiBlockCheckPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// The first press drops the picks; with nothing picked it leaves through the lord info
    /// window, as its own close button does.
    /// </summary>
    private void OnCloseButtonPressed(GameObject go)
    {
        if (isWaitingResult)
        {
            return;
        }
        if (selectedRunes.Count > 0)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            selectedRunes.Clear();
            UpdateDisplay();
            if (OnDisAssemblySelectCanceltEvent != null)
            {
                OnDisAssemblySelectCanceltEvent();
            }
        }
        else
        {
            LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
            lordInfoGUI.OnCloseButtonPressed(go);
        }
    }

    /// <summary>
    /// The sale's reply: the runes sold and the gold they gave.
    /// </summary>
    private void OnRuneInventory(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent != RuneInventoryEventType.RuneSell || !isWaitingResult)
        {
            return;
        }

        isWaitingResult = false;
        LordUser user = LordUserManager.instance.lordUser;
        int gainedGold = user != null ? user.gold - goldBeforeSell : 0;
        uiResultLabel.text = string.Format(StringTableManager.GetString(UIText.RuneSellResultFormat), selectedRunes.Count, Mathf.Max(0, gainedGold));
        uiResultGroup.SetActive(true);
        selectedRunes.Clear();
        UpdateDisplay();
    }

    /// <summary>
    /// Leaving the result: the menu shows the rune inventory again and clears its selection.
    /// </summary>
    private void OnResultOkButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiResultGroup.SetActive(false);
        if (OnDisAssemblySelectCanceltEvent != null)
        {
            OnDisAssemblySelectCanceltEvent();
        }
        EventGenerator.instance.UpdateRuneInventory(RuneInventoryEventType.CloseDisassemblyResult);
    }
}
