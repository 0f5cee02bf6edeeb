/*
 * Shows the player's creature (hero) inventory as a scrolling grid that covers every creature kind
 * the hero filter allows, with owned creatures first and unowned kinds after them. InitByDataTable
 * copies owned creatures into items, and InitShowDatas builds one show entry per creature kind and
 * attaches the owned data. Sort then orders both lists: sort type, priority item, buff-event
 * creatures and owned-before-unowned. The scroll view pulls each slot through UpdateItemAtIndex,
 * so any change to items or showDatas needs Sort and a slot refresh (UpdateAllItemAtCurrentIndex,
 * UpdateItemCallback or ChangeIconMode). Opening the window also opens the LordInfo bar, whose
 * close and home buttons lead back to the main lobby.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryCreatureGUI : InventoryBaseGUI
{
    /// <summary>
    /// Not read by any method in this class.
    /// </summary>
    private const int plusPanelDetpth = 10;

    [SerializeField]
    private ComboBox sortPopup;

    [SerializeField]
    private SpriteOnOff uiInverseOrderButton;

    [SerializeField]
    private UIButton uiFilterButton;

    [SerializeField]
    private SpriteOnOff uiScrollBox;

    [SerializeField]
    private SpriteOnOff uiSetAttackTeam;

    /// <summary>
    /// Set by SetOpenAsHeroMenu and cleared by Init; while it is true, OnEnable leaves the scroll
    /// position alone and does not subscribe to the sort event.
    /// </summary>
    private bool isOpenAsHeroMenu;

    /// <summary>
    /// Owned creatures copied from InventoryCreatureManager, without nulls or duplicates, in the
    /// order Sort gives them.
    /// </summary>
    private List<InventoryCreatureData> items = new List<InventoryCreatureData>();

    /// <summary>
    /// One entry per creature kind that passes the hero filter. Entries for owned creatures carry
    /// invenCreatureData, and the rest are shown as unowned portraits. Portrait slot index n reads
    /// showDatas[n].
    /// </summary>
    private List<InventoryCreatureShowData> showDatas = new List<InventoryCreatureShowData>();

    private int _panelDepth = -1;

    private AttackTeamList attackTeamList = AttackTeamList.All;

    private InventoryCreatureSortType sortType = InventoryCreatureSortType.None;

    /// <summary>
    /// Filled in Awake; popup button i is labelled with creatureSortType[i], so GetSortType and
    /// GetSortIndex convert between popup indices and sort types.
    /// </summary>
    private InventoryCreatureSortType[] creatureSortType;

    private int inverseOrder = 1;

    /// <summary>
    /// Computed once, as one above this object's UIPanel depth, and cached in _panelDepth.
    /// </summary>
    private int panelDepth
    {
        get
        {
            if (Global.IsInvalidValue(this._panelDepth))
            {
                this._panelDepth = base.GetComponent<UIPanel>().depth + 1;
            }
            return this._panelDepth;
        }
    }

    /// <summary>
    /// Reports ready at once when no creatures are owned. In visit mode the atlas check is given
    /// the item count; otherwise it is given -1.
    /// </summary>
    public bool IsInit()
    {
        if (this.items.Count == 0)
        {
            return true;
        }
        if (GUIManager.instance.visitMode != VisitMode.None)
        {
            return base.IsInitIllustAtlas(this.items.Count);
        }
        return base.IsInitIllustAtlas(-1);
    }

    /// <summary>
    /// Brings the sort popup and the inverse button back in line with the stored settings each time
    /// the window is enabled. When opened as a hero menu, the scroll position is kept and the
    /// sort-event subscription is skipped.
    /// </summary>
    protected override void OnEnable()
    {
        this.sortPopup.SetSelectIndex(this.GetSortIndex(this.sortType));
        this.SetInverseOrderUI();
        if (!this.isOpenAsHeroMenu)
        {
            // When ResetPosition returns false, the slots are refreshed here directly.
            bool flag = this.uiItemSlotParent.ResetPosition();
            if (!flag)
            {
                this.uiItemSlotParent.UpdateItemCallback();
            }
            EventGenerator.instance.OnInvenvoryGUISortEvent += new EventGenerator.DelegateInvenvoryGUI(this.OnInventoryGUISortEvent);
        }
        base.WindowZoomInit();
    }

    protected override void OnDisable()
    {
        // Removing a handler that was never added is a no-op for C# events, so this is fine after
        // a hero-menu open that never subscribed.
        EventGenerator.instance.OnInvenvoryGUISortEvent -= new EventGenerator.DelegateInvenvoryGUI(this.OnInventoryGUISortEvent);
        if (GUIManager.instance == null)
        {
            return;
        }
    }

    /// <summary>
    /// Subscribes to button, popup and global events that OnDestroy removes. The popup labels must
    /// be set before SetSelectIndex so that index and label refer to the same sort type.
    /// </summary>
    protected override void Awake()
    {
        this.uiSetAttackTeam.SetLabel(StringTableManager.GetString(new UIText?(UIText.AttackTeamSet)));
        UIEventListener.Get(this.uiSetAttackTeam.gameObject).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this.uiSetAttackTeam.gameObject).onClick, new UIEventListener.VoidDelegate(this.OnAttackTeamButtonPressed));
        this.creatureSortType = new InventoryCreatureSortType[]
        {
            InventoryCreatureSortType.Grade,
            InventoryCreatureSortType.Power,
            InventoryCreatureSortType.Name,
            InventoryCreatureSortType.Favorite
        };
        for (int i = 0; i < this.creatureSortType.Length; i++)
        {
            this.sortPopup.SetPopupButtonName(i, StringTableManager.GetString(new InventoryCreatureSortType?(this.creatureSortType[i])));
        }
        // The last sort type chosen is read from GameConfig, where OnSelectSortButton stores it.
        this.sortType = GameConfig.instance.creatureSortType;
        this.sortPopup.SetSelectIndex(this.GetSortIndex(this.sortType));
        this.sortPopup.OnSelectPopupButtonEvent += new ComboBox.OnSelectPopupButtonHandler(this.OnSelectSortButton);
        UIEventListener.Get(this.uiInverseOrderButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnInverseOrderButtonPressed);
        UIEventListener.Get(this.uiFilterButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnFilterButtonPressed);
        EventGenerator.instance.OnInventoryCreature += new EventGenerator.DelegateCreatureInventory(this.OnGameInventory);
        EventGenerator.instance.OnAttackTeamBackEvent += new EventGenerator.DelegateAttackTeamBack(this.OnAttackTeamBack);
        base.Awake();
    }

    protected override void Start()
    {
    }

    protected override void OnDestroy()
    {
        this.DestroyItems();
        this.items.Clear();
        if (this.uiSetAttackTeam != null)
        {
            UIEventListener.Get(this.uiSetAttackTeam.gameObject).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this.uiSetAttackTeam.gameObject).onClick, new UIEventListener.VoidDelegate(this.OnAttackTeamButtonPressed));
        }
        if (this.sortPopup != null)
        {
            this.sortPopup.OnSelectPopupButtonEvent -= new ComboBox.OnSelectPopupButtonHandler(this.OnSelectSortButton);
        }
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnInventoryCreature -= new EventGenerator.DelegateCreatureInventory(this.OnGameInventory);
            EventGenerator.instance.OnAttackTeamBackEvent -= new EventGenerator.DelegateAttackTeamBack(this.OnAttackTeamBack);
        }
    }

    /// <summary>
    /// Runs Init and OpenInventory with isPreparingWindow set, so OpenWindow takes its short path
    /// without LordInfo or notifications. The window is then closed again in the finally block.
    /// </summary>
    public override void PrepareWindow()
    {
        try
        {
            this.isPreparingWindow = true;
            this.Init(InventoryKind.Player, 1);
            this.OpenInventory();
        }
        catch (Exception)
        {
        }
        finally
        {
            this.CloseWindow();
            this.isPreparingWindow = false;
        }
    }

    /// <summary>
    /// Returns false when already open. Outside preparation it updates the new-hero list and menu
    /// notice, shows the package popup only when no tutorial is running, and opens the LordInfo bar
    /// with close and home wired to OnBackMenu. CloseWindow removes those handlers, so opens and
    /// closes must stay paired.
    /// </summary>
    public override bool OpenWindow()
    {
        if (this.isOpened)
        {
            return false;
        }
        if (this.isPreparingWindow)
        {
            return base.OpenWindow();
        }
        InventoryCreatureManager.instance.MakeNewOptainList(NewOptainCreatureTypes.HeroInventory);
        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewHero, false);
        if (TutorialManager.instance.curTutorialState == TutorialNumbering.None)
        {
            PackageShopManager.instance.CheckAndShowPopup(PackageShopPopupSceneType.InventoryCreature, null);
        }
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(MenuType.InventoryCreature);
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnBackMenu));
        lordInfoGUI.OnHomeButtonInLordInfoEvent += new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnBackMenu);
        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (lordInfoGUI != null)
        {
            lordInfoGUI.CloseWindow();
            lordInfoGUI.SubOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnBackMenu));
            lordInfoGUI.OnHomeButtonInLordInfoEvent -= new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnBackMenu);
        }
        return base.CloseWindow();
    }

    /// <summary>
    /// ChangeIconMode runs before Sort here, using the showDatas as they stand at that point. The
    /// order of the other resets does not matter.
    /// </summary>
    public override void Init(InventoryKind kind, int selectCount)
    {
        base.Init(kind, selectCount);
        this.ChangeIconMode();
        this.isOpenAsHeroMenu = false;
        this.sortType = GameConfig.instance.creatureSortType;
        this.Sort();
        this.attackTeamList = AttackTeamList.All;
        if (this.uiInventoryCapacity != null)
        {
            // Renders e.g. count 37 and maxCount 200 as "(37/200)".
            this.uiInventoryCapacity.text = string.Format("({0}/{1})", InventoryCreatureManager.instance.count, InventoryCreatureManager.instance.maxCount);
        }
        // While visiting, the attack-team button is switched off, and OnAttackTeamButtonPressed
        // rejects presses in that state.
        if (GUIManager.instance.visitMode == VisitMode.None)
        {
            this.uiSetAttackTeam.state = ButtonState.On;
        }
        else
        {
            this.uiSetAttackTeam.state = ButtonState.Off;
        }
    }

    /// <summary>
    /// Rebuilds items from the manager in manager order and then rebuilds showDatas. It does not
    /// sort, so callers follow it with Sort unless manager order is wanted.
    /// </summary>
    protected override void InitByDataTable()
    {
        this.items.Clear();
        for (int i = 0; i < InventoryCreatureManager.instance.count; i++)
        {
            InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(i);
            if (item != null)
            {
                if (!this.items.Contains(item))
                {
                    this.items.Add(item);
                }
            }
        }
        this.InitShowDatas();
    }

    public void InitForceByDataTable()
    {
        this.InitByDataTable();
        this.Sort();
    }

    /// <summary>
    /// Takes three passes. The first adds a show entry for each creature kind the hero filter
    /// doesn't hide. The second attaches each owned creature to the first entry with the same
    /// creature ID, so a second owned copy of the same kind is not attached. The third removes
    /// unowned entries when the DeckUnit filter bit is set or while visiting.
    /// </summary>
    private void InitShowDatas()
    {
        this.showDatas.Clear();
        for (int i = 0; i < CreatureKindManager.instance.maxCount; i++)
        {
            CreatureKind creatureKindAtIndex = CreatureKindManager.instance.GetCreatureKindAtIndex(i);
            InventoryCreatureShowData inventoryCreatureShowData = new InventoryCreatureShowData(creatureKindAtIndex.creatureData, null);
            if (!GameRule.NotShowByFilter(inventoryCreatureShowData.creatureData, InventoryFilterSaveType.Hero))
            {
                this.showDatas.Add(inventoryCreatureShowData);
            }
        }
        for (int j = 0; j < this.items.Count; j++)
        {
            InventoryCreatureData item = this.items[j];
            for (int k = 0; k < this.showDatas.Count; k++)
            {
                InventoryCreatureShowData inventoryCreatureShowData2 = this.showDatas[k];
                if (inventoryCreatureShowData2.isSameCreature(item.data.creatureId))
                {
                    inventoryCreatureShowData2.invenCreatureData = item;
                    break;
                }
            }
        }
        // Runs backwards so that RemoveAt doesn't shift entries that are still to be checked.
        for (int l = this.showDatas.Count - 1; l >= 0; l--)
        {
            bool flag = 0 != (GameConfig.instance.GetSortOptionFilter(InventoryFilterSaveType.Hero) & SortOption.DeckUnit);
            if (flag || GUIManager.instance.visitMode != VisitMode.None)
            {
                if (!this.showDatas[l].isInvenData())
                {
                    this.showDatas.RemoveAt(l);
                }
            }
        }
    }

    /// <summary>
    /// Sizes the scroll view for every creature kind. The shared player-icon prefab is scaled to
    /// 1.135 while Init receives it as the template and is then put back to unit scale.
    /// </summary>
    protected override void CreateIcons()
    {
        this.maxItemCount = CreatureKindManager.instance.maxCount;
        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        PortraitIconAsPlayer playerIconPrefab = widgetGUIPrefabs.playerIconPrefab;
        playerIconPrefab.gameObject.transform.localScale = new Vector3(1.135f, 1.135f, 1f);
        playerIconPrefab.UpdateDisplayAtInvenMode(true);
        this.uiItemSlotParent.Init(this.maxItemCount, new UIScrollView2.ChangeIndexDelegate(this.UpdateItemsAsDraggable), playerIconPrefab.gameObject, -1);
        playerIconPrefab.gameObject.transform.localScale = Vector3.one;
        playerIconPrefab.UpdateDisplayAtInvenMode(true);
    }

    /// <summary>
    /// Slots at or past maxItemCount are hidden, because maxItemCount can be smaller than the slot
    /// count (ChangeIconMode caps it). Owned entries are drawn from inventory data through
    /// UpdateItemAtData. Unowned entries are drawn from creature data at level 1, with the exist,
    /// new and rebirth markers off.
    /// </summary>
    protected override void UpdateItemAtIndex(PortraitIconBase portrait, int index)
    {
        portrait.portraitIndex = index;
        PortraitIconAsPlayerInven portraitIconAsPlayerInven = portrait as PortraitIconAsPlayerInven;
        if (index >= this.maxItemCount)
        {
            portraitIconAsPlayerInven.gameObject.SetActive(false);
        }
        else
        {
            InventoryCreatureShowData inventoryCreatureShowData = this.showDatas[index];
            if (inventoryCreatureShowData.isInvenData())
            {
                portraitIconAsPlayerInven.UpdateDisplayAtExist(true);
                portraitIconAsPlayerInven.HideGene();
                this.UpdateItemAtData(portrait, inventoryCreatureShowData.invenCreatureData);
            }
            else
            {
                portraitIconAsPlayerInven.UpdateDisplay(inventoryCreatureShowData.creatureData, 1);
                portraitIconAsPlayerInven.UpdateDisplayAtPossibleRebirth(false, false);
                portraitIconAsPlayerInven.UpdateDisplayAtExist(false);
                portraitIconAsPlayerInven.UpdateDisplayAtNew(false);
                PortraitIconAsPlayer portraitIconAsPlayer = portrait as PortraitIconAsPlayer;
                portraitIconAsPlayer.UpdateDisplayAtInvenMode(true);
                portraitIconAsPlayer.UpdateDisplayAtNameGroup(true);
                // Turns the buff-event icon on when the creature's numbering has a current buff
                // event, and off otherwise.
                if (EventManager.instance.GetCurrentBuffEvent(GameRule.GetCreatureNumbering(inventoryCreatureShowData.creatureData.creatureId).numbering, RegionType.None) != null)
                {
                    portraitIconAsPlayer.UpdateBuffEventIcon(true);
                }
                else
                {
                    portraitIconAsPlayer.UpdateBuffEventIcon(false);
                }
            }
        }
    }

    /// <summary>
    /// Linear search by instance ID; returns null when the ID isn't in items.
    /// </summary>
    protected override InventoryDataBase GetItemAtId(long instanceId)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].instanceId == instanceId)
            {
                return this.items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the position in items, or -1 when the instance ID isn't present.
    /// </summary>
    public int GetIndexAtItem(InventoryCreatureData invenData)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].instanceId == invenData.instanceId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gives a slot position: owned creatures map to their index in items, and unowned kinds map to
    /// items.Count plus their rank among unowned show entries. Example: with 3 owned items and
    /// unowned entries ordered by ID 10 then 20, dataID 20 returns 4. Returns -1 when neither list
    /// has the ID.
    /// </summary>
    public int GetIndexAtDataID(int dataID)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].dataId == dataID)
            {
                return i;
            }
        }
        int num = this.items.Count;
        for (int j = 0; j < this.showDatas.Count; j++)
        {
            if (!this.showDatas[j].isInvenData())
            {
                if (this.showDatas[j].creatureData.creatureId == dataID)
                {
                    return num;
                }
                num++;
            }
        }
        return -1;
    }

    /// <summary>
    /// Wraps any index into items, so it can step past either end. With 5 items, 12 becomes 7 and
    /// then 2, and -3 becomes 2. Expects items to be non-empty.
    /// </summary>
    public InventoryCreatureData GetItemHadAtIndexLoop(int targetIndex)
    {
        int num;
        for (num = targetIndex; this.items.Count <= num; num -= this.items.Count)
        {
        }
        while (num < 0)
        {
            num += this.items.Count;
        }
        return this.items[num];
    }

    /// <summary>
    /// Draws an owned creature. It returns early unless the portrait is an inventory portrait
    /// carrying creature data. Outside visit mode it sets the new, rebirth and limit-break markers
    /// from GameRule and the manager. While visiting, those markers are switched off.
    /// </summary>
    protected override void UpdateItemAtData(PortraitIconBase portrait, InventoryDataBase data)
    {
        base.UpdateItemAtData(portrait, data);
        PortraitIconAsPlayerInven portraitIconAsPlayerInven = portrait as PortraitIconAsPlayerInven;
        if (portraitIconAsPlayerInven == null || portraitIconAsPlayerInven.invenCreatureData == null)
        {
            return;
        }
        PortraitIconAsPlayer portraitIconAsPlayer = portrait as PortraitIconAsPlayer;
        portraitIconAsPlayer.UpdateDisplayAtInvenMode(true);
        portraitIconAsPlayer.UpdateDisplayAtNameGroup(true);
        if (EventManager.instance.GetCurrentBuffEvent(((InventoryCreatureData)data).numbering, RegionType.None) != null)
        {
            portraitIconAsPlayer.UpdateBuffEventIcon(true);
        }
        else
        {
            portraitIconAsPlayer.UpdateBuffEventIcon(false);
        }
        if (GUIManager.instance.visitMode == VisitMode.None)
        {
            if (portraitIconAsPlayerInven.invenCreatureData.IsAttackTeam())
            {
                portraitIconAsPlayerInven.UpdateDisplayAtAttackTeam(true);
            }
            else
            {
                portraitIconAsPlayerInven.UpdateDisplayAtAttackTeam(false);
            }
            portraitIconAsPlayerInven.UpdateDisplayAtAttackTeam(false);
            if (InventoryCreatureManager.instance.IsContainNewOptain(data.dataId))
            {
                portraitIconAsPlayerInven.UpdateDisplayAtNew(true);
            }
            else
            {
                portraitIconAsPlayerInven.UpdateDisplayAtNew(false);
            }
            string empty = string.Empty;
            // Only the yes/no result is used; the message returned through empty is discarded.
            bool isActive = GameRule.CanRebirthCreature(data.instanceId, false, out empty);
            portraitIconAsPlayerInven.UpdateDisplayAtPossibleRebirth(isActive, true);
            bool flag = GameRule.CanLimitBreakLevelUp(data.instanceId);
            if (flag)
            {
                portraitIconAsPlayerInven.UpdateDisplayAtPossibleLimitBreakLevelUp(flag);
            }
        }
        else
        {
            portraitIconAsPlayerInven.UpdateDisplayAtAttackTeam(false);
            portraitIconAsPlayerInven.UpdateDisplayAtAttackTeam(false);
            portraitIconAsPlayerInven.UpdateDisplayAtNew(false);
            portraitIconAsPlayerInven.UpdateDisplayAtPossibleRebirth(false, false);
        }
    }

    /// <summary>
    /// Ignores a reselection of the current type. Otherwise the new type is saved to GameConfig, so
    /// Init and Awake pick it up later, and the visible slots are resorted and redrawn.
    /// </summary>
    private void OnSelectSortButton(int index)
    {
        InventoryCreatureSortType sortType = this.GetSortType(index);
        if (this.sortType == sortType)
        {
            return;
        }
        this.sortType = sortType;
        GameConfig.instance.creatureSortType = this.sortType;
        this.Sort();
        this.UpdateAllItemAtCurrentIndex();
    }

    private void OnInverseOrderButtonPressed(GameObject go)
    {
        SoundManager.PlaySFX(UISoundType.Button_MainMenu, base.gameObject);
        // Flips the stored sign, e.g. 1 becomes -1. SetInverseOrderUI shows the button On for any
        // value other than 1.
        GameConfig.instance.SetInverseOrder(-GameConfig.instance.inverseOrder);
        this.SetInverseOrderUI();
        this.Sort();
        this.UpdateAllItemAtCurrentIndex();
    }

    private void SetInverseOrderUI()
    {
        if (GameConfig.instance.inverseOrder == 1)
        {
            this.uiInverseOrderButton.state = ButtonState.Off;
        }
        else
        {
            this.uiInverseOrderButton.state = ButtonState.On;
        }
    }

    private void OnFilterButtonPressed(GameObject go)
    {
        SoundManager.PlaySFX(UISoundType.Button_MainMenu, base.gameObject);
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.SortOptionSettingPopup, null, null, null, null, null, null, null, null, null, null, null);
        SortOptionSettingPopup window = GUIManager.instance.GetWindow<SortOptionSettingPopup>(WindowType.SortOptionSettingPopup);
        window.SetCurrunetFilter(InventoryFilterSaveType.Hero);
        window.OpenWindow();
    }

    /// <summary>
    /// Order of steps: sort items by type, sort showDatas by gene type, move the priority item to
    /// the front, move buffed creatures in front of it, then SeparateOwnCreature puts owned show
    /// entries first. If the priority ID's item isn't in items, the method returns at that step and
    /// the remaining steps don't run.
    /// </summary>
    public override void Sort()
    {
        GameRule.SortBySortType(this.items, this.sortType);
        this.showDatas.Sort(new InventoryCreatureShowDataSort.GeneTypes());
        if (Global.IsValidValue(this.prioritySortID))
        {
            InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(this.prioritySortID);
            if (!this.items.Contains(item))
            {
                return;
            }
            this.items.Remove(item);
            this.items.Insert(0, item);
        }
        // Buffed entries are collected in reverse, then each is moved to the front, which restores
        // their original order. With items [A,B,C] and A and C buffed, list is [C,A], and the
        // moves give [C,A,B] and then [A,C,B].
        List<InventoryCreatureData> list = new List<InventoryCreatureData>();
        foreach (InventoryCreatureData current in this.items)
        {
            BuffEvent currentBuffEvent = EventManager.instance.GetCurrentBuffEvent(current.numbering, RegionType.None);
            if (currentBuffEvent != null)
            {
                list.Insert(0, current);
            }
        }
        foreach (InventoryCreatureData current2 in list)
        {
            this.items.Remove(current2);
            this.items.Insert(0, current2);
        }
        list.Clear();
        List<InventoryCreatureShowData> list2 = new List<InventoryCreatureShowData>();
        foreach (InventoryCreatureShowData current3 in this.showDatas)
        {
            BuffEvent currentBuffEvent2 = EventManager.instance.GetCurrentBuffEvent(GameRule.GetCreatureNumbering(current3.creatureData.creatureId).numbering, RegionType.None);
            if (currentBuffEvent2 != null)
            {
                list2.Insert(0, current3);
            }
        }
        foreach (InventoryCreatureShowData current4 in list2)
        {
            this.showDatas.Remove(current4);
            this.showDatas.Insert(0, current4);
        }
        list2.Clear();
        this.SeparateOwnCreature();
    }

    /// <summary>
    /// Walks items from last to first and moves each matching show entry to the front. Owned
    /// entries therefore end up in items order, ahead of the unowned ones. With items [X,Y], Y
    /// moves first and then X, giving [X,Y,...unowned].
    /// </summary>
    private void SeparateOwnCreature()
    {
        for (int i = this.items.Count - 1; i >= 0; i--)
        {
            int num = -1;
            InventoryCreatureData inventoryCreatureData = this.items[i];
            for (int j = 0; j < this.showDatas.Count; j++)
            {
                InventoryCreatureShowData inventoryCreatureShowData = this.showDatas[j];
                if (inventoryCreatureShowData.isSameCreature(inventoryCreatureData.data.creatureId))
                {
                    num = j;
                    break;
                }
            }
            // num stays -1 when no show entry matches, for example when the filter removed that
            // kind. The move happens only when IsValidValue accepts num.
            if (Global.IsValidValue(num))
            {
                InventoryCreatureShowData item = this.showDatas[num];
                this.showDatas.Remove(item);
                this.showDatas.Insert(0, item);
            }
        }
    }

    /// <summary>
    /// Both branches close this window before opening HeroInfo, which is told to come back to this
    /// inventory. Owned portraits open with the inventory data; unowned ones open with the creature
    /// kind's data.
    /// </summary>
    protected override void OnSelectItem(PortraitIconBase portrait)
    {
        if (portrait == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        PortraitIconAsPlayerInven portraitIconAsPlayerInven = portrait as PortraitIconAsPlayerInven;
        if (portraitIconAsPlayerInven.invenCreatureData != null)
        {
            InventoryCreatureData invenCreatureData = portraitIconAsPlayerInven.invenCreatureData;
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo, null, null, null, null, null, null, null, null, null, null, null);
            HeroInfoMenuGUISeason2 heroInfoMenuGUISeason = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
            this.CloseWindow();
            heroInfoMenuGUISeason.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToCretureInventory);
            heroInfoMenuGUISeason.OpenWindow();
            heroInfoMenuGUISeason.OnSelectItemAtInvenData(invenCreatureData, HeroMenuType.DetailStat);
        }
        else
        {
            if (portraitIconAsPlayerInven.creatureData != null)
            {
                CreatureData creatureData = portraitIconAsPlayerInven.creatureData;
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo, null, null, null, null, null, null, null, null, null, null, null);
                HeroInfoMenuGUISeason2 heroInfoMenuGUISeason2 = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
                this.CloseWindow();
                heroInfoMenuGUISeason2.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToCretureInventory);
                heroInfoMenuGUISeason2.OpenWindow();
                heroInfoMenuGUISeason2.OnSelectItemAtCreatureData(creatureData, null, HeroMenuType.DetailStat);
                return;
            }
        }
    }

    /// <summary>
    /// Keeps the view on the same creature across a rebuild. The data ID shown at the lowest
    /// display index is found again through GetIndexAtDataID and scrolled to; the view falls back
    /// to the top when that ID is not found. While visiting, the slot count is capped at the owned
    /// count.
    /// </summary>
    private void ChangeIconMode()
    {
        int dataIDInDisplayAtLeastIndex = this.GetDataIDInDisplayAtLeastIndex();
        int num = -1;
        if (Global.IsValidValue(dataIDInDisplayAtLeastIndex) && this.displayItems.Count > 0)
        {
            num = this.GetIndexAtDataID(dataIDInDisplayAtLeastIndex);
        }
        this.displayItems.Clear();
        this.maxItemCount = this.showDatas.Count;
        if (GUIManager.instance.visitMode != VisitMode.None && this.maxItemCount > InventoryCreatureManager.instance.count)
        {
            this.maxItemCount = InventoryCreatureManager.instance.count;
        }
        this.uiItemSlotParent.UpdateTotalCount(this.maxItemCount);
        this.uiItemSlotParent.gameObject.SetActive(true);
        if (Global.IsValidValue(num))
        {
            this.uiItemSlotParent.ScrollMoveFirstAtIndex(num);
        }
        else
        {
            this.uiItemSlotParent.ScrollMoveFirstAtIndex(0);
        }
        this.uiItemSlotParent.UpdateItemCallback();
        this.uiScrollBox.state = ButtonState.On;
    }

    /// <summary>
    /// Full refresh: rebuild, sort, then either reset the scroll position (refreshing directly when
    /// ResetPosition returns false) or keep it and redraw in place.
    /// </summary>
    public override void AllUpdateItems(bool isResetPosition = true)
    {
        this.InitByDataTable();
        this.Sort();
        if (isResetPosition)
        {
            bool flag = this.uiItemSlotParent.ResetPosition();
            if (!flag)
            {
                this.uiItemSlotParent.UpdateItemCallback();
            }
        }
        else
        {
            this.uiItemSlotParent.UpdateItemCallback();
        }
    }

    /// <summary>
    /// Rebuilds without Sort, so items keep manager order and showDatas keep creature-kind order.
    /// </summary>
    public override void AllUpdateItemsNonSort()
    {
        this.InitByDataTable();
        this.uiItemSlotParent.ResetPosition();
        this.uiItemSlotParent.UpdateItemCallback();
    }

    /// <summary>
    /// Clamps out-of-range indices to the ends. For example, -1 gives Grade and 7 gives Favorite.
    /// </summary>
    private InventoryCreatureSortType GetSortType(int index)
    {
        if (index < 0)
        {
            return this.creatureSortType[0];
        }
        if (index >= this.creatureSortType.Length)
        {
            return this.creatureSortType[this.creatureSortType.Length - 1];
        }
        return this.creatureSortType[index];
    }

    /// <summary>
    /// Falls back to index 0 (Grade) for types not in the popup, such as None.
    /// </summary>
    private int GetSortIndex(InventoryCreatureSortType sortType)
    {
        for (int i = 0; i < this.creatureSortType.Length; i++)
        {
            if (this.creatureSortType[i] == sortType)
            {
                return i;
            }
        }
        return 0;
    }

    public void FilterAsAttackTeam(AttackTeamList list)
    {
        this.attackTeamList = list;
    }

    public void ClearAsFilterAttackTeam()
    {
        this.attackTeamList = AttackTeamList.All;
    }

    /// <summary>
    /// Must be called after Init, because Init clears the flag.
    /// </summary>
    public void SetOpenAsHeroMenu()
    {
        this.isOpenAsHeroMenu = true;
    }

    protected override void OnBackButtonsPressed(GameObject go)
    {
    }

    /// <summary>
    /// Puts the popup and inverse button back to the stored state, closes this window, resets the
    /// illustration atlas and returns to the main lobby.
    /// </summary>
    private void OnBackMenu()
    {
        this.sortPopup.SetSelectIndex(this.GetSortIndex(this.sortType));
        this.SetInverseOrderUI();
        this.CloseWindow();
        base.InitIllustAtlas();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    /// <summary>
    /// Plays a cancel sound when the button is off or the menu is still locked by dungeon progress;
    /// the lock also shows an alert message. Otherwise it closes this window and opens the
    /// attack-team inventory, which returns here through OnAttackTeamBack.
    /// </summary>
    private void OnAttackTeamButtonPressed(GameObject go)
    {
        if (this.uiSetAttackTeam.state != ButtonState.On)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }
        if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.AttackTeamSet, true, false))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(new MenuLockType?(MenuLockType.AttackTeamSet)), null, false);
            return;
        }
        SoundManager.PlaySFX(UISoundType.Button_MainMenu, base.gameObject);
        this.CloseWindow();
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryAttackTeam, null, null, null, null, null, null, null, null, null, null, null);
        InventoryAttackTeamGUI inventoryAttackTeamGUI = GUIManager.instance.GetWindow(WindowType.InventoryAttackTeam) as InventoryAttackTeamGUI;
        inventoryAttackTeamGUI.Init(InventoryKind.AttackTeam, AttackTeamManager.instance.maxSelectMemeberCount);
        inventoryAttackTeamGUI.SetBackMenu(AttackTeamTransferMenuType.AttackTeamToHeroInventory);
        inventoryAttackTeamGUI.OpenInventory();
    }

    /// <summary>
    /// Events that change one creature redraw only that creature's portrait. SetFavorite resorts
    /// everything, because favourite is one of the sort keys. Any other event type is ignored.
    /// </summary>
    private void OnGameInventory(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        if (invenEvent == CreatureInventoryEventType.ComposeEXP || invenEvent == CreatureInventoryEventType.Rebirth || invenEvent == CreatureInventoryEventType.PotentialUpgrade || invenEvent == CreatureInventoryEventType.ExpeditionReward || invenEvent == CreatureInventoryEventType.UpdateSoulGearEquip)
        {
            this.UpdateItemAtInstanceId(instanceID);
        }
        else if (invenEvent == CreatureInventoryEventType.SetFavorite)
        {
            this.Sort();
            this.UpdateAllItemAtCurrentIndex();
        }
    }

    /// <summary>
    /// Only the hero-deck reorder event is handled. It rebuilds show entries and repeats the
    /// owned-first split without re-sorting items, and ChangeIconMode keeps the view on the same
    /// creature.
    /// </summary>
    private void OnInventoryGUISortEvent(InventoryGUISortEventType invenEvent)
    {
        if (invenEvent != InventoryGUISortEventType.OnHeroDeckReorder)
        {
            return;
        }
        this.InitShowDatas();
        this.SeparateOwnCreature();
        this.ChangeIconMode();
        this.UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Reopens this window only when the attack-team window says it is returning to the hero
    /// inventory.
    /// </summary>
    private void OnAttackTeamBack(AttackTeamTransferMenuType type)
    {
        if (type != AttackTeamTransferMenuType.AttackTeamToHeroInventory)
        {
            return;
        }
        this.OpenWindow();
    }

    /// <summary>
    /// Used by the tutorial: in the HeroSelectMemeber phase, it hands the portrait for targetId to
    /// the tutorial button, but only when that portrait exists and is active.
    /// </summary>
    public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int targetId)
    {
        if (this.displayItems == null)
        {
            return;
        }
        GameObject gameObject = null;
        TutorialUIBtnPhase tutorialUIBtnPhase = uiType;
        if (tutorialUIBtnPhase == TutorialUIBtnPhase.HeroSelectMemeber)
        {
            gameObject = base.GetPortraitObject(targetId);
        }
        if (gameObject != null && gameObject.activeSelf)
        {
            evnetbtn.SetEventGameObject(gameObject, gameObject.transform.parent, -1, true, true);
        }
    }
}
