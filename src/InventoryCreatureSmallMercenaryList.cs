using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mercenary list of the compact hero window (InventoryCreatureSmallGUI, dungeon start): the
/// heroes the player's friends and the recommended lords lend (FriendInfo.firstCreatureData),
/// friends first, then by combat power. A row's id is the lending lord's (friend_idx). At most
/// one is selected: touching it again drops it.
/// </summary>
public class InventoryCreatureSmallMercenaryList : InventoryCreatureSmallComponent
{
    public delegate void OnChangeSelectHandler(FriendInfo mercenary);
    public event OnChangeSelectHandler OnChangeSelectEvent;

    /// <summary>
    /// The widgets of the window that holds the list: its scroll view, the row it copies (kept
    /// hidden itself) and the label shown when no lord lends a hero.
    /// </summary>
    private UIScrollView2 uiScrollView;
    private InventoryCreatureSmallItem uiItemPrefab;
    private UILabel uiEmptyLabel;

    private readonly List<FriendInfo> mercenaries = new List<FriendInfo>();
    private long selectedUserId = -1;
    private bool isScrollInit;

    public void SetListWidgets(UIScrollView2 scrollView, InventoryCreatureSmallItem itemPrefab, UILabel emptyLabel)
    {
        uiScrollView = scrollView;
        uiItemPrefab = itemPrefab;
        uiEmptyLabel = emptyLabel;

        uiItemPrefab.gameObject.SetActive(false);
        uiEmptyLabel.text = StringTableManager.GetString(UIText.MercenaryNone);
    }

    public FriendInfo selectedMercenary
    {
        get { return mercenaries.Find(friend => friend.userId == selectedUserId); }
    }

    /// <summary>
    /// Reads the lords that lend a hero now, with nothing selected.
    /// </summary>
    public override void InitList()
    {
        mercenaries.Clear();
        selectedUserId = -1;

        AddMercenaries(FriendType.Game);
        AddMercenaries(FriendType.DungeonRecommendMercenary);
        Sort();

        uiEmptyLabel.gameObject.SetActive(mercenaries.Count == 0);

        if (isScrollInit == false)
        {
            isScrollInit = true;
            uiScrollView.Init(mercenaries.Count, UpdateItemsAsDraggable, uiItemPrefab.gameObject, -1);
        }
        else
        {
            uiScrollView.UpdateTotalCount(mercenaries.Count);
        }

        if (uiScrollView.ResetPosition() == false)
            uiScrollView.UpdateItemCallback();

        if (OnChangeSelectEvent != null)
            OnChangeSelectEvent(null);
    }

    private void AddMercenaries(FriendType type)
    {
        foreach (FriendInfo friend in FriendManager.instance.GetFriendList(type))
        {
            if (friend == null || friend.firstCreatureData == null)
                continue;
            // A lord who is a friend and recommended as well is listed once.
            if (mercenaries.Exists(m => m.userId == friend.userId))
                continue;
            mercenaries.Add(friend);
        }
    }

    public override void Sort()
    {
        List<FriendInfo> ordered = new List<FriendInfo>(mercenaries);
        mercenaries.Sort((a, b) =>
        {
            int result = (a.friendType == FriendType.Game ? 0 : 1).CompareTo(b.friendType == FriendType.Game ? 0 : 1);
            if (result == 0)
                result = GameRule.GetCombatPower(b.firstCreatureData, false).CompareTo(GameRule.GetCombatPower(a.firstCreatureData, false));
            return result != 0 ? result : ordered.IndexOf(a).CompareTo(ordered.IndexOf(b));
        });
    }

    public override bool IsSelectedMercenary(long instanceID)
    {
        return Global.IsValidValue(selectedUserId) && instanceID == selectedUserId;
    }

    private static RegionType currentRegionType
    {
        get
        {
            DungeonData dungeon = DungeonManager.instance.curDungeon;
            RegionData region = dungeon != null ? RegionDataManager.GetData(dungeon.regionId) : null;
            return region != null ? (RegionType)region.regionType : RegionType.None;
        }
    }

    public override void UpdateItemAtIndex(InventoryCreatureSmallItem listItem, int index)
    {
        listItem.portraitIndex = index;
        if (index < 0 || index >= mercenaries.Count)
        {
            listItem.gameObject.SetActive(false);
            return;
        }

        FriendInfo friend = mercenaries[index];
        listItem.gameObject.SetActive(true);
        listItem.UpdateDisplay(friend.userId, friend.firstCreatureData, friend.nickName, friend.lordLevel, IsSelectedMercenary(friend.userId));
        listItem.SetBuffEventIcon(true, currentRegionType);
    }

    protected override void OnSelectItem(long instanceID, bool isSelect)
    {
        if (isSelect)
            selectedUserId = instanceID;
        else if (instanceID == selectedUserId)
            selectedUserId = -1;

        UpdateAllItemAtCurrentIndex();

        if (OnChangeSelectEvent != null)
            OnChangeSelectEvent(selectedMercenary);
    }
}
