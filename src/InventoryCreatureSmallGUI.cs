using UnityEngine;

/// <summary>
/// The compact hero window. As the mercenary picker of a dungeon start (DungeonMercenary), opened
/// when the first start request came back: it lists the heroes friends and recommended lords lend
/// (InventoryCreatureSmallMercenaryList); the start button sends the second start request
/// (START_GAME_2ND) for the current dungeon with the dungeon key the first one gave, the chosen
/// lord (or none) and the attack team's combat power. The reply closes the window; closing it
/// before leaves the dungeon unstarted.
/// </summary>
public class InventoryCreatureSmallGUI : WindowGUI
{
    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UIScrollView2 uiScrollView;
    [SerializeField]
    private InventoryCreatureSmallItem uiItemPrefab;
    [SerializeField]
    private UILabel uiEmptyLabel;
    [SerializeField]
    private InventoryCreatureSmallMercenaryList uiMercenaryList;
    /// <summary>
    /// The chosen mercenary, or that none is chosen.
    /// </summary>
    [SerializeField]
    private UILabel uiSelectedLabel;
    [SerializeField]
    private UIButton uiStartButton;
    [SerializeField]
    private UIButton uiCloseButton;

    private SmallInventoryType inventoryType = SmallInventoryType.DungeonMercenary;

    protected override void Awake()
    {
        base.Awake();

        uiMercenaryList.SetListWidgets(uiScrollView, uiItemPrefab, uiEmptyLabel);
        uiMercenaryList.OnChangeSelectEvent += OnChangeSelect;

        uiTitleLabel.text = StringTableManager.GetString(UIText.Mercanery);
        uiStartButton.titleText = StringTableManager.GetString(UIText.CommonEnterDungeon);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Cancel);
        UIEventListener.Get(uiStartButton.gameObject).onClick += OnStartButton;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButton;
        OnChangeSelect(null);
    }

    protected override void OnDestroy()
    {
        if (uiMercenaryList != null)
            uiMercenaryList.OnChangeSelectEvent -= OnChangeSelect;
        if (uiStartButton != null)
            UIEventListener.Get(uiStartButton.gameObject).onClick -= OnStartButton;
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButton;
        base.OnDestroy();
    }

    /// <summary>
    /// Sets what the window lists; the list is read afresh (nothing selected).
    /// </summary>
    public void SetInventoryType(SmallInventoryType type)
    {
        inventoryType = type;
        InitList();
    }

    public override bool OpenWindow()
    {
        bool opened = base.OpenWindow();
        InitList();
        return opened;
    }

    private void InitList()
    {
        switch (inventoryType)
        {
            case SmallInventoryType.DungeonMercenary:
                uiMercenaryList.InitList();
                break;
        }
    }

    private void OnChangeSelect(FriendInfo mercenary)
    {
        if (mercenary == null)
            uiSelectedLabel.text = StringTableManager.GetString(UIText.MercenaryNotSelected);
        else
            uiSelectedLabel.text = string.Format(StringTableManager.GetString(UIText.MercenarySelected), mercenary.nickName, mercenary.firstCreatureData != null ? mercenary.firstCreatureData.name : string.Empty);
    }

    private void OnStartButton(GameObject go)
    {
        DungeonData dungeon = DungeonManager.instance.curDungeon;
        if (dungeon == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        FriendInfo mercenary = uiMercenaryList.selectedMercenary;
        long friendIdx = mercenary != null ? mercenary.userId : -1;
        // The dungeon code is the id in upper case hex, as the first start request sent it.
        string dgCode = string.Format("{0:X}", DungeonManager.instance.curDungeonId);
        // The second step is the request of the dungeon's kind, as the first step's reply sends it
        // for the dungeons that skip this window (a ticket dungeon's spends the ticket's mail).
        int key = LordUserManager.instance.lordUser.dungeonKey;
        int power = AttackTeamManager.instance.GetTeamCombatPower();
        if (GameRule.instance.IsInfinityDungeon(dungeon.regionId))
            NetworkManager.instance.SendInfinityDungeonStartGame2nd(dgCode, key, friendIdx);
        else if (GameRule.instance.IsDefenseDungeon(dungeon.regionId))
            NetworkManager.instance.SendDefenseStartGame2nd(dgCode, key, friendIdx, power);
        else if (GameRule.instance.IsTicketDungeon(dungeon.regionId))
            NetworkManager.instance.SendTicketDungeonStartGame2ND(dgCode, key, friendIdx, power);
        else if (GameRule.instance.IsTOGEventRegion(dungeon.regionId))
            NetworkManager.instance.SendEventTowerDungeonStartGame2nd(dgCode, key, friendIdx, power);
        else
            NetworkManager.instance.SendStartGame2nd(dgCode, key, friendIdx, power);
    }

    private void OnCloseButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
