/*
 * Shows a catalogue of equipment split by grade tab and slot, marking which entries the player
 * owns. When the dictionary update event fires, OnUpdateEquipmentDictionary rebuilds
 * entireEquipList from the equipment table, writes the owned / total count and resets to the first
 * tab and slot. Tab clicks and combo box picks change gradeTab or slotIndex and then call
 * UpdateDisplay. UpdateDisplay maps the tab to an equip type and secret grade, filters and sorts
 * the catalogue into equipList, and drives a scroll view whose rows UpdateItemsAsEquipIcon fills
 * three entries at a time. Opening the window also opens the lord info frame and hooks its close
 * and home buttons, and closing undoes both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EquipmentDictionaryUI : WindowGUI
{
    /// <summary>
    /// The tab order must match uiTabButtons: OnTabButtonsPressed casts the pressed button's list
    /// index to this enum, so button i selects Grade(i+1), and GetEquipGrade turns each value into
    /// an equip type and secret grade.
    /// </summary>
    public enum EquipGradeTab
    {
        Grade1,
        Grade2,
        Grade3,
        Grade4,
        Grade5,
        Grade6,
    }

    /// <summary>
    /// Pairs a table row with the owned flag computed when the catalogue is rebuilt; the flag does
    /// not change until the next OnUpdateEquipmentDictionary.
    /// </summary>
    public class DictionaryItem
    {
        public EquipTable equipTable;
        public bool owned;

        public DictionaryItem(EquipTable equipTable, bool owned)
        {
            this.equipTable = equipTable;
            this.owned = owned;
        }
    }

    /// <summary>
    /// Zero-based combo box index, matched against equipGrade as slotIndex + 1; -1 means no slot
    /// yet, so the first OnSelectSetSortButton(0) passes the same-index check.
    /// </summary>
    private int slotIndex = -1;

    [SerializeField] private List<SpriteOnOff> uiTabButtons;
    [SerializeField] private ComboBox uiSlotComboBox;

    [SerializeField] private UILabel uiCollectionLabel;
    [SerializeField] private UILabel uiCollectionStatusLabel;


    [SerializeField] private UIScrollView2 uiListItemSlotParent;
    /// <summary>
    /// Each scroll row shows this many icons, so the row count is equipList.Count / 3 rounded
    /// up: 10 items give 4 rows and the last row holds only the tenth item.
    /// </summary>
    private int iconPerGroup = 3;
    private int[] transposedIndex = new int[] { 0, 1, 4, 7, 2, 5, 8, 3, 6, 9 };

    /// <summary>
    /// Filtered catalogue of every visible quality-1 row; it stays null until
    /// OnUpdateEquipmentDictionary runs, and GetEquipList reads it.
    /// </summary>
    private List<DictionaryItem> entireEquipList;
    /// <summary>
    /// Subset for the current tab and slot, replaced by UpdateDisplay and read by the row callback
    /// through GetRange.
    /// </summary>
    private List<DictionaryItem> equipList;

    private EquipGradeTab gradeTab;

    /// <summary>
    /// Row count given to the scroll view, kept so the row callback can hide rows past the end.
    /// </summary>
    private int gradeGroupCount;

    /// <summary>
    /// These handlers are added once here and removed only in OnDestroy, so they stay live while
    /// the window is hidden.
    /// </summary>
    protected override void Awake()
    {
        for(int i=0; i<uiTabButtons.Count; i++)
        {
            UIEventListener.Get(uiTabButtons[i].gameObject).onClick += OnTabButtonsPressed;
        }

        uiSlotComboBox.OnSelectPopupButtonEvent += OnSelectSetSortButton;
        EventGenerator.instance.OnUpdateEquipmentDictionary += OnUpdateEquipmentDictionary;
    }

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    /// <summary>
    /// The combo title and its five entries read consecutive string-table values, entry i taking
    /// the title's value plus i, so popup indices 0 to 4 line up with slotIndex 0 to 4.
    /// </summary>
    protected override void Start()
    {
        uiCollectionLabel.text = StringTableManager.GetString(UIText.EquipDictionaryHaveCountTitle);
        uiSlotComboBox.SetTitleLabel(StringTableManager.GetStringAtValue(20816));
        for (int i = 0; i < 5; i++)
        {
            uiSlotComboBox.SetPopupButtonName(i, StringTableManager.GetStringAtValue(20816 + i));
        }

        uiSlotComboBox.SetSelectIndex(0);
    }

    /// <summary>
    /// Each target is null-checked because any of them may already be destroyed during teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        for (int i = 0; i < uiTabButtons.Count; i++)
        {
            if (uiTabButtons[i] != null)
            {
                UIEventListener.Get(uiTabButtons[i].gameObject).onClick -= OnTabButtonsPressed;
            }
        }

        if(EventGenerator.instance != null)
        {
            EventGenerator.instance.OnUpdateEquipmentDictionary -= OnUpdateEquipmentDictionary;
        }

        if(uiSlotComboBox)
        {
            uiSlotComboBox.OnSelectPopupButtonEvent -= OnSelectSetSortButton;
        }

        uiSlotComboBox = null;
    }

    /// <summary>
    /// Opens the shared lord info frame, sets it to this menu and registers this window's close and
    /// home handlers on it before opening this window and calling SendVerification; the catalogue
    /// is only built when OnUpdateEquipmentDictionary fires.
    /// </summary>
    public override bool OpenWindow()
    {
        LordInfoGUI lordInfoGui = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGui.OpenWindow();
        lordInfoGui.InitAsMenu(MenuType.EquipmentDictionary);
        lordInfoGui.AddOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
        lordInfoGui.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;

        bool b = base.OpenWindow();

        EquipmentDictionaryManager.instance.SendVerification();

        return b;
    }

    /// <summary>
    /// Mirrors OpenWindow by removing both handlers from the lord info frame, so the frame no
    /// longer calls back into this window, then raises a Destory GUI update for this window type.
    /// </summary>
    public override bool CloseWindow()
    {
        LordInfoGUI lordInfoGui = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGui.CloseWindow();
        lordInfoGui.SubOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
        lordInfoGui.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;

        bool b = base.CloseWindow();

        EventGenerator.instance.UpdateGUI(GUIEventType.Destory, WindowType.EquipmentDictionary);

        return b;
    }

    /// <summary>
    /// Runs after any change to gradeTab or slotIndex; it re-inits the scroll view with the new row
    /// count and, when ResetPosition returns false, calls UpdateItemCallback so the visible rows
    /// are still refilled.
    /// </summary>
    private void UpdateDisplay()
    {
        EquipType equipType;
        EquipmentSetSecreteGrade secretGrade;

        GetEquipGrade(gradeTab, out equipType, out secretGrade);

        if (equipList != null)
        {
            equipList.Clear();
        }
        equipList = GetEquipList(slotIndex, equipType, secretGrade);

        WidgetGUIPrefabs widgetGuiPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

        // Rounds up so a partial last row of one or two items is still shown.
        gradeGroupCount = (equipList.Count + iconPerGroup - 1) / iconPerGroup;

        EquipmentDictionaryElement prefabElement = widgetGuiPrefabs.equipmentDictionaryElement;
        uiListItemSlotParent.Init(gradeGroupCount, UpdateItemsAsEquipIcon, prefabElement.gameObject, -1);
        uiListItemSlotParent.UpdateTotalCount(gradeGroupCount);
        uiListItemSlotParent.UpdatePosition2();

        bool ret = uiListItemSlotParent.ResetPosition();
        if (ret == false)
        {
            uiListItemSlotParent.UpdateItemCallback();
        }
    }

    /// <summary>
    /// Row callback for the scroll view, where index is the row number; rows at or past
    /// gradeGroupCount are hidden instead of filled, which keeps GetRange from starting past the
    /// end of equipList.
    /// </summary>
    void UpdateItemsAsEquipIcon(UIListItem item, int index)
    {
        EquipmentDictionaryElement element = item.Target.GetComponent<EquipmentDictionaryElement>();

        if (index >= gradeGroupCount)
        {
            element.gameObject.SetActive(false);
            return;
        }

        // Takes up to three consecutive entries; the last row may hold fewer.
        element.UpdateData(equipList.GetRange(index * iconPerGroup, Math.Min(iconPerGroup, equipList.Count - index * iconPerGroup)));
        element.gameObject.SetActive(true);
    }

    /// <summary>
    /// The first two tabs select Normal and Platinum with no secret grade, and the other four
    /// select Set equipment with secret grade B, A, S and SS. The values set before the switch give
    /// the Grade1 result for any value outside the enum.
    /// </summary>
    private void GetEquipGrade(EquipGradeTab equipGradeTab, out EquipType equipType, out EquipmentSetSecreteGrade secretGrade)
    {
        equipType = EquipType.Normal;
        secretGrade = EquipmentSetSecreteGrade.None;

        switch (equipGradeTab)
        {
            case EquipGradeTab.Grade1:
                equipType = EquipType.Normal;
                secretGrade = EquipmentSetSecreteGrade.None;
                break;

            case EquipGradeTab.Grade2:
                equipType = EquipType.Platinum;
                secretGrade = EquipmentSetSecreteGrade.None;
                break;

            case EquipGradeTab.Grade3:
                equipType = EquipType.Set;
                secretGrade = EquipmentSetSecreteGrade.B;
                break;

            case EquipGradeTab.Grade4:
                equipType = EquipType.Set;
                secretGrade = EquipmentSetSecreteGrade.A;
                break;

            case EquipGradeTab.Grade5:
                equipType = EquipType.Set;
                secretGrade = EquipmentSetSecreteGrade.S;
                break;

            case EquipGradeTab.Grade6:
                equipType = EquipType.Set;
                secretGrade = EquipmentSetSecreteGrade.SS;
                break;
        }
    }

    /// <summary>
    /// The slotIndex parameter shadows the field; only quality-1 rows whose equipGrade is slotIndex
    /// + 1 and whose type and secret grade match are kept.
    /// </summary>
    private List<DictionaryItem> GetEquipList(int slotIndex, EquipType equipType, EquipmentSetSecreteGrade secretGrade)
    {
        List<DictionaryItem> resultList = entireEquipList.FindAll(
            (e) =>
            {
                return (e.equipTable.equipType == (byte)equipType) &&
                (e.equipTable.secretegrade == (byte)secretGrade) &&
                (e.equipTable.quality == 1) &&
                (e.equipTable.equipGrade == (slotIndex + 1));
            });

        // The filter has already fixed equipGrade to slotIndex + 1, so this ordering falls through
        // to equipKind for every pair.
        if(secretGrade == EquipmentSetSecreteGrade.None)
        {
            resultList.Sort(
                (e1, e2) =>
                {
                    if(e1.equipTable.equipGrade == e2.equipTable.equipGrade)
                    {
                        return e1.equipTable.equipKind.CompareTo(e2.equipTable.equipKind);
                    }
                    else
                    {
                        return e1.equipTable.equipGrade.CompareTo(e2.equipTable.equipGrade);
                    }
                });
        }
        else
        {
            // Rows of one setgroupid stay together, ordered by equipKind; groups that
            // RecommendEquipmentManager reports as recommended come first, then ascending
            // setgroupid, so groups 9, 2 and recommended 5 end up in the order 5, 2, 9.
            resultList.Sort(
                (e1, e2) =>
                {
                    if(e1.equipTable.setgroupid == e2.equipTable.setgroupid)
                    {
                        return e1.equipTable.equipKind.CompareTo(e2.equipTable.equipKind);
                    }
                    else
                    {
                        if(RecommendEquipmentManager.instance.IsRecommendedEquipmentSet(e1.equipTable.setgroupid) && !RecommendEquipmentManager.instance.IsRecommendedEquipmentSet(e2.equipTable.setgroupid))
                        {
                            return -1;
                        }
                        else if(!RecommendEquipmentManager.instance.IsRecommendedEquipmentSet(e1.equipTable.setgroupid) && RecommendEquipmentManager.instance.IsRecommendedEquipmentSet(e2.equipTable.setgroupid))
                        {
                            return 1;
                        }
                        else
                        {
                            return e1.equipTable.setgroupid.CompareTo(e2.equipTable.setgroupid);
                        }
                    }
                });
        }

        return resultList;
    }

    /// <summary>
    /// The pressed button's index in uiTabButtons becomes gradeTab, so the inspector order of the
    /// buttons decides which grade each tab shows; only the matching button triggers UpdateDisplay,
    /// and a click that matches no button turns every tab Off without changing the list.
    /// </summary>
    private void OnTabButtonsPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        for(int i=0; i<uiTabButtons.Count; i++)
        {
            if(go == uiTabButtons[i].gameObject)
            {
                uiTabButtons[i].state = ButtonState.On;
                gradeTab = (EquipGradeTab)i;
                UpdateDisplay();
            }
            else
            {
                uiTabButtons[i].state = ButtonState.Off;
            }
        }
    }

    /// <summary>
    /// Close and home behave the same way: CloseWindow also closes the lord info frame, and then
    /// the main lobby is opened.
    /// </summary>
    private void OnCloseButtonPressed()
    {
        CloseWindow();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    private void OnHomeButtonPressed()
    {
        CloseWindow();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    /// <summary>
    /// Picking the slot that is already selected does nothing; otherwise the field, the combo box
    /// selection and the list are all updated.
    /// </summary>
    private void OnSelectSetSortButton(int index)
    {
        if(index == this.slotIndex)
        {
            return;
        }

        this.slotIndex = index;

        uiSlotComboBox.SetSelectIndex(index);
        UpdateDisplay();
    }

    /// <summary>
    /// Rebuilds the catalogue and the owned / total label on every event, then resets to the first
    /// tab and slot.
    /// </summary>
    private void OnUpdateEquipmentDictionary()
    {
        entireEquipList = null;
        if(entireEquipList == null)
        {
            int entireCount = 0;
            int ownedCount = 0;

            entireEquipList = new List<DictionaryItem>();
            // A row is counted only if GameRule does not hide its equipId, it is not in a hidden
            // set when its equipType byte is 1, and its quality is 1; for example, 12 rows passing
            // these filters with 5 owned gives the label "5 / 12".
            for (int i = 0; i < EquipTableManager.instance.data.Length; i++)
            {
                EquipTable equipTable = EquipTableManager.instance.data[i];

                if (GameRule.isHideEquipment(equipTable.equipId))
                {
                    continue;
                }

                if (equipTable.equipType == 1 && GameRule.isHideEquipmentSet(equipTable.setgroupid))
                {
                    continue;
                }

                if (equipTable.quality != 1)
                {
                    continue;
                }

                bool owned = EquipmentDictionaryManager.instance.IsContainWithoutQuality(equipTable.equipId);
                entireCount++;
                if(owned)
                {
                    ownedCount++;
                }

                entireEquipList.Add(new DictionaryItem(EquipTableManager.instance.data[i], owned));
            }

            uiCollectionStatusLabel.text = string.Format("{0} / {1}", ownedCount, entireCount);
        }

        // Returns to the first tab with the button states set to match, whatever tab was shown
        // before the update.
        gradeTab = EquipGradeTab.Grade1;
        uiTabButtons[0].state = ButtonState.On;
        for(int i=1; i<uiTabButtons.Count; i++)
        {
            uiTabButtons[i].state = ButtonState.Off;
        }
        // Goes through the slot handler so the combo box, slotIndex and display all update
        // together; slotIndex is cleared first so the display is always rebuilt.
        this.slotIndex = -1;
        this.OnSelectSetSortButton(0);
    }
}
