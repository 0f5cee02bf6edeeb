using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The popup of the world lobby that lists the regions of one kind opened as a popup (the daily
/// dungeons, the lost island: GameRule.IsPopupDungeonListRegiond) and, for the region chosen, its
/// story, its event and its dungeons. A tap on a region's button chooses it; a tap on a dungeon
/// opens the dungeon's details (the world lobby and this popup close). The world lobby opens it
/// again on the region the player came back from.
/// </summary>
public class DailyDungeonPopupGUI : WindowGUI
{
    [SerializeField]
    private UILabel uiTitle;
    /// <summary>
    /// One button per region of the kind, in map order (regions past the last button are not
    /// listed); with each its new mark and the coin of a coin event running there.
    /// </summary>
    [SerializeField]
    private SpriteOnOff[] uiRegionButtons;
    [SerializeField]
    private GameObject[] uiRegionNewMarks;
    [SerializeField]
    private UISprite[] uiRegionEventSprites;
    [SerializeField]
    private UILabel uiRegionName;
    [SerializeField]
    private UILabel uiRegionDesc;
    [SerializeField]
    private UISprite uiRegionImg;
    [SerializeField]
    private UILabel uiClearCountTitle;
    [SerializeField]
    private UILabel uiClearCount;
    [SerializeField]
    private EventRegionInfoUI uiEventInfo;
    /// <summary>
    /// The dungeons of the region chosen, in route order.
    /// </summary>
    [SerializeField]
    private DungeonElement[] uiDungeonElements;
    [SerializeField]
    private GameObject uiEmptyNotice;
    [SerializeField]
    private UIButton uiCloseButton;

    private RegionType _regionType = RegionType.None;
    private readonly List<RegionData> regions = new List<RegionData>();
    private int selectedRegionId = -1;

    protected override void Awake()
    {
        if (uiClearCountTitle != null)
            uiClearCountTitle.text = StringTableManager.GetString(UIText.DungeonTodayClearTitle);

        if (uiRegionButtons != null)
        {
            for (int i = 0; i < uiRegionButtons.Length; ++i)
            {
                if (uiRegionButtons[i] != null)
                    UIEventListener.Get(uiRegionButtons[i].gameObject).onClick += OnRegionButtonPressed;
            }
        }

        if (uiCloseButton != null)
        {
            uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
            UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        }
    }

    protected override void OnDestroy()
    {
        if (uiRegionButtons != null)
        {
            for (int i = 0; i < uiRegionButtons.Length; ++i)
            {
                if (uiRegionButtons[i] != null)
                    UIEventListener.Get(uiRegionButtons[i].gameObject).onClick -= OnRegionButtonPressed;
            }
        }
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    /// <summary>
    /// Opens the popup on the regions of a kind that may be entered, with regionId chosen (-1, or
    /// a region not listed: the first one).
    /// </summary>
    public void UpdateDisplay(RegionType type, int regionId)
    {
        _regionType = type;
        regions.Clear();
        regions.AddRange(DungeonManager.instance.GetRegionAsRegionGroup(type, true));

        if (uiTitle != null)
            uiTitle.text = GetTitle(type);

        if (isOpened == false)
            OpenWindow();

        int select = -1;
        for (int i = 0; i < regions.Count && i < GetRegionButtonCount(); ++i)
        {
            if (regions[i].regionId == regionId)
                select = regionId;
        }
        if (select == -1 && regions.Count > 0)
            select = regions[0].regionId;

        SelectRegion(select);
    }

    /// <summary>
    /// Chooses a region: its buttons, story, event and dungeons are shown.
    /// </summary>
    public void SelectRegion(int regionId)
    {
        selectedRegionId = regionId;

        UpdateRegionButtons();
        UpdateRegionInfo();
        UpdateDungeons();
    }

    private int GetRegionButtonCount()
    {
        return uiRegionButtons != null ? uiRegionButtons.Length : 0;
    }

    private void UpdateRegionButtons()
    {
        for (int i = 0; i < GetRegionButtonCount(); ++i)
        {
            RegionData region = i < regions.Count ? regions[i] : null;
            SpriteOnOff button = uiRegionButtons[i];
            if (button != null)
            {
                button.gameObject.SetActive(region != null);
                if (region != null)
                {
                    button.SetLabel(region.regionName);
                    button.state = region.regionId == selectedRegionId ? ButtonState.On : ButtonState.Off;
                }
            }

            if (uiRegionNewMarks != null && i < uiRegionNewMarks.Length && uiRegionNewMarks[i] != null)
                uiRegionNewMarks[i].SetActive(region != null && GameRule.isNewRegion(_regionType, region.regionId));

            if (uiRegionEventSprites != null && i < uiRegionEventSprites.Length && uiRegionEventSprites[i] != null)
            {
                EventCoinEventInfo coinEvent = region != null ? EventManager.instance.GetCoinEventInfo(CoinEventGetType.CoinRewardInDungeon, region.regionId) : null;
                UISprite sprite = uiRegionEventSprites[i];
                sprite.gameObject.SetActive(coinEvent != null);
                if (coinEvent != null)
                {
                    sprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(coinEvent.coinSpriteName);
                    sprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(coinEvent.coinSpriteName);
                }
            }
        }
    }

    private void UpdateRegionInfo()
    {
        RegionData region = RegionDataManager.GetData(selectedRegionId);

        if (uiEmptyNotice != null)
            uiEmptyNotice.SetActive(region == null);
        if (uiRegionName != null)
            uiRegionName.text = region != null ? region.regionName : string.Empty;
        if (uiRegionDesc != null)
            uiRegionDesc.text = region != null ? region.regionEpisode : string.Empty;
        if (uiRegionImg != null && region != null)
        {
            uiRegionImg.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(region.regionSprite);
            uiRegionImg.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(region.regionSprite);
        }
        if (uiClearCount != null)
            uiClearCount.text = region != null ? string.Format(StringTableManager.GetString(UIText.StatInteger), DungeonManager.instance.GetRegionClear(region.regionId).clearCount) : string.Empty;

        if (uiEventInfo != null)
            uiEventInfo.SetEventRegion(region != null ? region.regionId : -1);
    }

    /// <summary>
    /// The region's dungeons in route order (hidden ones once the dungeon before them is
    /// cleared); a dungeon the route reaches may be entered.
    /// </summary>
    private void UpdateDungeons()
    {
        List<RouteData> routes = Global.IsValidValue(selectedRegionId) ? RouteDataManager.GetRoutesInRegion(selectedRegionId, true, true) : null;
        GameStageType stageType = GameRule.GetGameStageTypeFromRegionId(selectedRegionId);

        int shown = 0;
        if (routes != null && uiDungeonElements != null)
        {
            bool currentFound = false;
            foreach (RouteData route in routes)
            {
                if (shown >= uiDungeonElements.Length)
                    break;

                DungeonData dungeon = DungeonDataManager.GetData(route.dgId);
                if (dungeon == null)
                    continue;
                if (dungeon.dgType == (byte)DungeonType.EventMission && DungeonManager.instance.isClearDungeon(route.predgId) == false)
                    continue;

                DungeonElement element = uiDungeonElements[shown++];
                if (element == null)
                    continue;

                element.gameObject.SetActive(true);
                bool isCleared = DungeonManager.instance.isClearDungeon(dungeon.dgId);
                ButtonState state = isCleared || GameRule.CheckDungeonClearOrRoute(dungeon.dgId) ? ButtonState.On : ButtonState.Off;
                element.UpdateDungeonElement(dungeon, stageType, route.routeId, state);

                bool isCurrent = currentFound == false && state == ButtonState.On && isCleared == false;
                element.SetCurrentDungeon(isCurrent);
                if (isCurrent)
                    currentFound = true;
            }
        }

        if (uiDungeonElements == null)
            return;
        for (int i = shown; i < uiDungeonElements.Length; ++i)
        {
            if (uiDungeonElements[i] != null)
                uiDungeonElements[i].gameObject.SetActive(false);
        }
    }

    private static string GetTitle(RegionType type)
    {
        switch (type)
        {
            case RegionType.DailyDungeon:
                return StringTableManager.GetString(MenuType.DailyDungeon);
            case RegionType.LostIsland:
                return StringTableManager.GetString(UIText.LostIslandTitle);
            default:
                return string.Empty;
        }
    }

    private void OnRegionButtonPressed(GameObject go)
    {
        for (int i = 0; i < GetRegionButtonCount() && i < regions.Count; ++i)
        {
            if (uiRegionButtons[i] == null || uiRegionButtons[i].gameObject != go)
                continue;

            if (regions[i].regionId != selectedRegionId)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
                SelectRegion(regions[i].regionId);
            }
            return;
        }
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
