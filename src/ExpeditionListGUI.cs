using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The region expedition tab of the expedition window: one row per world map region open to
/// expeditions (every dungeon of it cleared), in map order. A region without an expedition offers
/// the party button, which sends a hero of the attack team not already away (the first one, in
/// team order) on an expedition there, in the first free slot; a region with one under way shows
/// the time left and offers to finish it at once for jewels; a finished one offers its reward.
/// The rows follow the server's answers (EventGenerator.OnUpdateExpedition).
/// </summary>
public class ExpeditionListGUI : WindowGUI
{
    /// <summary>
    /// Expeditions under way at once (slots 1 to MaxSlotCount).
    /// </summary>
    public const int MaxSlotCount = 3;

    [SerializeField]
    private UILabel uiTitle;
    [SerializeField]
    private UILabel uiSlotCount;
    /// <summary>
    /// One row per region: its root, name and state, and its three buttons.
    /// </summary>
    [SerializeField]
    private GameObject[] uiRegionRows;
    [SerializeField]
    private UILabel[] uiRegionNames;
    [SerializeField]
    private UILabel[] uiStateLabels;
    [SerializeField]
    private UIButton[] uiSetPartyButtons;
    [SerializeField]
    private UIButton[] uiInstantlyClearButtons;
    [SerializeField]
    private UIButton[] uiRewardButtons;
    [SerializeField]
    private GameObject uiEmptyNotice;

    private readonly List<RegionData> regions = new List<RegionData>();
    private float elapsedTimeUpdate;

    /// <summary>
    /// The first party button shown, for the tutorial; null when none is.
    /// </summary>
    public GameObject GetSetPartyFirstObject
    {
        get { return GetFirstActive(uiSetPartyButtons); }
    }

    /// <summary>
    /// The first finish-now button shown, for the tutorial; null when none is.
    /// </summary>
    public GameObject GetInstalyClearButtonObj
    {
        get { return GetFirstActive(uiInstantlyClearButtons); }
    }

    protected override void Awake()
    {
        if (uiTitle != null)
            uiTitle.text = StringTableManager.GetString(UIText.RegionExpedition);

        AddClickHandlers(uiSetPartyButtons, OnSetPartyButtonPressed, UIText.ExpeditionSetParty);
        AddClickHandlers(uiInstantlyClearButtons, OnInstantlyClearButtonPressed, UIText.ExpeditionInstantlyClear);
        AddClickHandlers(uiRewardButtons, OnRewardButtonPressed, UIText.GuideQuestGetReward);
    }

    /// <summary>
    /// A tab of the expedition window, which owns the back key: no back action of its own.
    /// </summary>
    protected override void OnEnable()
    {
        EventGenerator.instance.OnUpdateExpedition += OnUpdateExpedition;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateExpedition -= OnUpdateExpedition;
    }

    protected override void OnDestroy()
    {
        RemoveClickHandlers(uiSetPartyButtons, OnSetPartyButtonPressed);
        RemoveClickHandlers(uiInstantlyClearButtons, OnInstantlyClearButtonPressed);
        RemoveClickHandlers(uiRewardButtons, OnRewardButtonPressed);
    }

    /// <summary>
    /// The time left is counted down once a second.
    /// </summary>
    protected override void Update()
    {
        elapsedTimeUpdate += Time.deltaTime;
        if (elapsedTimeUpdate < 1f)
            return;
        elapsedTimeUpdate = 0f;
        UpdateRows();
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        UpdateDisplay();
        return result;
    }

    /// <summary>
    /// Lists the regions open to expeditions again, with their expeditions.
    /// </summary>
    public void UpdateDisplay()
    {
        regions.Clear();
        foreach (RegionData region in DungeonManager.instance.GetRegionAsRegionGroup(RegionType.Normal, false))
        {
            if (IsRegionCleared(region.regionId))
                regions.Add(region);
        }

        if (uiEmptyNotice != null)
            uiEmptyNotice.SetActive(regions.Count == 0);

        UpdateRows();
    }

    private void UpdateRows()
    {
        List<ExpeditionInfo> expeditions = ExpeditionManager.instance.expeditions;
        if (uiSlotCount != null)
            uiSlotCount.text = string.Format("{0}/{1}", expeditions.Count, MaxSlotCount);

        int rowCount = uiRegionRows != null ? uiRegionRows.Length : 0;
        bool hasFreeSlot = GetFreeSlot() > 0;
        for (int i = 0; i < rowCount; ++i)
        {
            RegionData region = i < regions.Count ? regions[i] : null;
            if (uiRegionRows[i] != null)
                uiRegionRows[i].SetActive(region != null);
            if (region == null)
            {
                SetLabelActive(uiRegionNames, i, false);
                SetLabelActive(uiStateLabels, i, false);
                SetButtonActive(uiSetPartyButtons, i, false);
                SetButtonActive(uiInstantlyClearButtons, i, false);
                SetButtonActive(uiRewardButtons, i, false);
                continue;
            }
            SetLabelActive(uiRegionNames, i, true);
            SetLabelActive(uiStateLabels, i, true);

            if (uiRegionNames != null && i < uiRegionNames.Length && uiRegionNames[i] != null)
                uiRegionNames[i].text = region.regionName;

            ExpeditionInfo expedition = GetExpeditionInRegion(region.regionId);
            double leftSeconds = expedition != null ? expedition.endSecond - GameRule.totalSecond : 0;
            bool isFinished = expedition != null && leftSeconds <= 0;

            string state;
            if (expedition == null)
                state = StringTableManager.GetString(UIText.ExpeditionReady);
            else if (isFinished)
                state = StringTableManager.GetString(UIText.ExpeditionFinished);
            else
            {
                bool lessThanOneSecond;
                state = GameRule.instance.GetLeftTimeString(UtilFunc.GetUtcNow().AddSeconds(leftSeconds), out lessThanOneSecond);
            }
            if (uiStateLabels != null && i < uiStateLabels.Length && uiStateLabels[i] != null)
                uiStateLabels[i].text = state;

            SetButtonActive(uiSetPartyButtons, i, expedition == null && hasFreeSlot);
            SetButtonActive(uiInstantlyClearButtons, i, expedition != null && isFinished == false);
            SetButtonActive(uiRewardButtons, i, isFinished);
        }
    }

    /// <summary>
    /// The first slot without an expedition, 0 when every slot has one.
    /// </summary>
    private static byte GetFreeSlot()
    {
        for (int slot = 1; slot <= MaxSlotCount; ++slot)
        {
            if (ExpeditionManager.instance.expeditions.Exists(element => element.slot == slot) == false)
                return (byte)slot;
        }
        return 0;
    }

    private static ExpeditionInfo GetExpeditionInRegion(int regionId)
    {
        return ExpeditionManager.instance.expeditions.Find(element => element.regionId == regionId);
    }

    /// <summary>
    /// The first hero of the attack team in use that is not away on an expedition; -1 for none.
    /// </summary>
    private static long GetFreeHero()
    {
        AttackTeamManager attackTeam = AttackTeamManager.instance;
        for (int pos = 0; pos < attackTeam.maxTeamMemberCount; ++pos)
        {
            InventoryCreatureData creature = attackTeam.GetCreatureDataAt(pos);
            if (creature == null)
                continue;
            if (ExpeditionManager.instance.expeditions.Exists(element => element.myCreatureInstanceId == creature.instanceId))
                continue;
            return creature.instanceId;
        }
        return Global.INVALID_VALUE;
    }

    /// <summary>
    /// A region is open to expeditions once every dungeon on its map is cleared.
    /// </summary>
    private static bool IsRegionCleared(int regionId)
    {
        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, false, true);
        if (routes == null || routes.Count == 0)
            return false;

        foreach (RouteData route in routes)
        {
            if (DungeonManager.instance.isClearDungeon(route.dgId) == false)
                return false;
        }
        return true;
    }

    private int GetRowIndex(UIButton[] buttons, GameObject go)
    {
        if (buttons == null)
            return -1;
        for (int i = 0; i < buttons.Length && i < regions.Count; ++i)
        {
            if (buttons[i] != null && buttons[i].gameObject == go)
                return i;
        }
        return -1;
    }

    private void OnSetPartyButtonPressed(GameObject go)
    {
        int index = GetRowIndex(uiSetPartyButtons, go);
        if (index < 0)
            return;

        byte slot = GetFreeSlot();
        long heroId = GetFreeHero();
        if (slot == 0 || Global.IsInvalidValue(heroId))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.ExpeditionNoFreeHero));
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendStartExpedition(slot, regions[index].regionId, heroId, new long[0], new string[0]);
    }

    private void OnInstantlyClearButtonPressed(GameObject go)
    {
        int index = GetRowIndex(uiInstantlyClearButtons, go);
        if (index < 0)
            return;

        ExpeditionInfo expedition = GetExpeditionInRegion(regions[index].regionId);
        if (expedition == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendRewardExpedition(expedition.instanceId, true);
    }

    private void OnRewardButtonPressed(GameObject go)
    {
        int index = GetRowIndex(uiRewardButtons, go);
        if (index < 0)
            return;

        ExpeditionInfo expedition = GetExpeditionInRegion(regions[index].regionId);
        if (expedition == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendRewardExpedition(expedition.instanceId, false);
    }

    private void OnUpdateExpedition(ExpeditionEvent expeditionEvent, long param)
    {
        switch (expeditionEvent)
        {
            case ExpeditionEvent.UpdateRegionInfo:
            case ExpeditionEvent.Start:
            case ExpeditionEvent.Finish:
                UpdateDisplay();
                break;
        }
    }

    private static GameObject GetFirstActive(UIButton[] buttons)
    {
        if (buttons == null)
            return null;
        foreach (UIButton button in buttons)
        {
            if (button != null && button.gameObject.activeInHierarchy)
                return button.gameObject;
        }
        return null;
    }

    private static void SetLabelActive(UILabel[] labels, int index, bool active)
    {
        if (labels != null && index < labels.Length && labels[index] != null)
            labels[index].gameObject.SetActive(active);
    }

    private static void SetButtonActive(UIButton[] buttons, int index, bool active)
    {
        if (buttons != null && index < buttons.Length && buttons[index] != null)
            buttons[index].gameObject.SetActive(active);
    }

    private static void AddClickHandlers(UIButton[] buttons, UIEventListener.VoidDelegate handler, UIText title)
    {
        if (buttons == null)
            return;
        foreach (UIButton button in buttons)
        {
            if (button == null)
                continue;
            button.titleText = StringTableManager.GetString(title);
            UIEventListener.Get(button.gameObject).onClick += handler;
        }
    }

    private static void RemoveClickHandlers(UIButton[] buttons, UIEventListener.VoidDelegate handler)
    {
        if (buttons == null)
            return;
        foreach (UIButton button in buttons)
        {
            if (button != null)
                UIEventListener.Get(button.gameObject).onClick -= handler;
        }
    }
}
