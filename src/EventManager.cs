using System;
using System.Collections.Generic;

/// <summary>
/// The game's schedule of time-limited events: the timed dungeon events of the event table
/// (more rewards in a region or dungeon), hero buff events, event coin events and payment
/// events. Each list holds what the server sent last; what runs is decided against the server
/// clock (UtilFunc.GetUtcNow) whenever it is asked.
/// </summary>
public class EventManager
{
    public static EventManager instance = new EventManager();

    /// <summary>
    /// Minutes after midnight at which the game's day changes (the login reply's
    /// midnight_add_minutes); weekday-limited events count their days from it.
    /// </summary>
    public int midnightOffsetMinute;

    /// <summary>
    /// Timed dungeon events, one per event table idx.
    /// </summary>
    public List<GameEventInfo> eventList = new List<GameEventInfo>();

    /// <summary>
    /// Index of the buff event table held here; the buff event request sends it.
    /// </summary>
    public int buffEventTableIdx;
    public List<BuffEvent> buffEventList = new List<BuffEvent>();

    /// <summary>
    /// Index of the event coin event table held here; the event coin event request sends it.
    /// </summary>
    public int eventCoinEventTableIdx;
    public List<EventCoinEvent> coinEventList = new List<EventCoinEvent>();

    public List<PaymentEventInfo> paymentEventList = new List<PaymentEventInfo>();

    #region Timed dungeon events

    /// <summary>
    /// Adds the event, in place of the one with the same idx if there is one.
    /// </summary>
    public void AddEvent(GameEventInfo eventInfo)
    {
        if (eventInfo == null)
            return;

        eventList.RemoveAll(e => e.idx == eventInfo.idx);
        eventList.Add(eventInfo);
    }

    public GameEventInfo GetEventInfo(int idx)
    {
        return eventList.Find(e => e.idx == idx);
    }

    /// <summary>
    /// Drops every timed event, before the event table is read again.
    /// </summary>
    public void ClearOnTimeEvent()
    {
        eventList.Clear();
    }

    public void RemoveEventFromRegionID(int regionId)
    {
        eventList.RemoveAll(e => e.regionId == regionId);
    }

    public void RemoveEventFromDungeonID(int dungeonId)
    {
        eventList.RemoveAll(e => e.dungeonId == dungeonId);
    }

    /// <summary>
    /// True when an event of regionId runs now; eventInfo is that event, else null.
    /// </summary>
    public bool IsValidEventRegion(int regionId, out GameEventInfo eventInfo)
    {
        DateTime now = UtilFunc.GetUtcNow();
        eventInfo = eventList.Find(e => e.regionId == regionId && e.IsRunning(now));
        return eventInfo != null;
    }

    /// <summary>
    /// The event of regionId nearest in time: the one running now (Progress), else the one that
    /// starts next (Before), else the one that ended last (End); null and None when the region
    /// has none.
    /// </summary>
    public GameEventInfo GetNearEvent(int regionId, out EventTimeLineType timeLineType)
    {
        DateTime now = UtilFunc.GetUtcNow();
        GameEventInfo before = null;
        DateTime beforeStart = DateTime.MaxValue;
        GameEventInfo ended = null;

        foreach (GameEventInfo eventInfo in eventList)
        {
            if (eventInfo.regionId != regionId)
                continue;

            switch (eventInfo.GetTimeLineType(now))
            {
                case EventTimeLineType.Progress:
                    timeLineType = EventTimeLineType.Progress;
                    return eventInfo;

                case EventTimeLineType.Before:
                    DateTime nextStart = eventInfo.GetNextStart(now);
                    if (before == null || nextStart < beforeStart)
                    {
                        before = eventInfo;
                        beforeStart = nextStart;
                    }
                    break;

                case EventTimeLineType.End:
                    if (ended == null || eventInfo.endTime > ended.endTime)
                        ended = eventInfo;
                    break;
            }
        }

        if (before != null)
        {
            timeLineType = EventTimeLineType.Before;
            return before;
        }
        if (ended != null)
        {
            timeLineType = EventTimeLineType.End;
            return ended;
        }
        timeLineType = EventTimeLineType.None;
        return null;
    }

    /// <summary>
    /// The rewards the event raises (a rate above 1), and Stamina when it lowers the stamina cost
    /// (a rate between 0 and 1); empty for no event. The hero EXP rate has no reward type and is
    /// not listed.
    /// </summary>
    public List<RewardType> GetEventRewardTypeList(GameEventInfo eventInfo)
    {
        List<RewardType> rewardTypeList = new List<RewardType>();
        if (eventInfo == null || eventInfo.eventTable == null)
            return rewardTypeList;

        EventTable table = eventInfo.eventTable;
        if (table.main_gold_rate > 1f)
            rewardTypeList.Add(RewardType.Gold);
        if (table.main_lord_exp_rate > 1f)
            rewardTypeList.Add(RewardType.LordEXP);
        if (table.main_manastone_rate > 1f)
            rewardTypeList.Add(RewardType.ManaStone);
        if (table.main_gene_rate > 1f)
            rewardTypeList.Add(RewardType.Gene);
        if (table.cost_stamina_rate > 0f && table.cost_stamina_rate < 1f)
            rewardTypeList.Add(RewardType.Stamina);
        return rewardTypeList;
    }

    #endregion

    #region Buff events

    /// <summary>
    /// The buff event running now for the heroes of numbering in regions of regionType: an event
    /// for every region (None) always counts, and asking for None counts the events of every
    /// region. Null when there is none.
    /// </summary>
    public BuffEvent GetCurrentBuffEvent(int numbering, RegionType regionType)
    {
        DateTime now = UtilFunc.GetUtcNow();
        return buffEventList.Find(e => e.numbering == numbering && IsBuffEventOf(e, regionType, now));
    }

    /// <summary>
    /// The numbers of the buff events running now in regions of regionType (same rule as
    /// GetCurrentBuffEvent), each once, as the start requests send them.
    /// </summary>
    public List<int> GetCurrentBuffEventNo(RegionType regionType)
    {
        DateTime now = UtilFunc.GetUtcNow();
        List<int> eventNoList = new List<int>();
        foreach (BuffEvent buffEvent in buffEventList)
        {
            if (IsBuffEventOf(buffEvent, regionType, now) && eventNoList.Contains(buffEvent.eventNo) == false)
                eventNoList.Add(buffEvent.eventNo);
        }
        return eventNoList;
    }

    static bool IsBuffEventOf(BuffEvent buffEvent, RegionType regionType, DateTime now)
    {
        if (buffEvent.startDate > now || now >= buffEvent.endDate)
            return false;

        return regionType == RegionType.None
            || buffEvent.regionType == RegionType.None
            || buffEvent.regionType == regionType;
    }

    #endregion

    #region Event coin events

    /// <summary>
    /// The running coin event's coin name, empty when none runs.
    /// </summary>
    public string coinEventName
    {
        get
        {
            EventCoinEvent coinEvent = GetCurrentCoinEvent();
            return coinEvent != null ? coinEvent.name : string.Empty;
        }
    }

    /// <summary>
    /// The running coin event's coin sprite, empty when none runs.
    /// </summary>
    public string coinEventSprite
    {
        get
        {
            EventCoinEvent coinEvent = GetCurrentCoinEvent();
            return coinEvent != null ? coinEvent.info.coinSpriteName : string.Empty;
        }
    }

    /// <summary>
    /// The running coin event's tooltip (shown in the dungeon list), empty when none runs.
    /// </summary>
    public string coinEventTooltip
    {
        get
        {
            EventCoinEvent coinEvent = GetCurrentCoinEvent();
            return coinEvent != null ? coinEvent.tooltip : string.Empty;
        }
    }

    /// <summary>
    /// How long the running coin event's coin can still be spent, as the shop shows a time left;
    /// empty when no coin event runs.
    /// </summary>
    public string GetCoinEventFuncTime()
    {
        EventCoinEvent coinEvent = GetCurrentCoinEvent();
        if (coinEvent == null)
            return string.Empty;

        bool isDirect;
        return GameRule.instance.GetLeftTimeString(coinEvent.funcEndTime, out isDirect);
    }

    /// <summary>
    /// The coin event whose coin can be spent on useType now, null when there is none.
    /// </summary>
    public EventCoinEventInfo GetCoinEventInfo(CoinEventUseType useType)
    {
        DateTime now = UtilFunc.GetUtcNow();
        EventCoinEvent coinEvent = coinEventList.Find(e => IsCoinUsable(e, now) && e.useTypes.Contains(useType));
        return coinEvent != null ? coinEvent.info : null;
    }

    /// <summary>
    /// The coin event whose coin is earned by getType now in regionId (dungeonId -1: in any of
    /// its dungeons), null when there is none.
    /// </summary>
    public EventCoinEventInfo GetCoinEventInfo(CoinEventGetType getType, int regionId, int dungeonId = -1)
    {
        DateTime now = UtilFunc.GetUtcNow();
        foreach (EventCoinEvent coinEvent in coinEventList)
        {
            if (coinEvent.startTime > now || now >= coinEvent.endTime)
                continue;

            switch (getType)
            {
                case CoinEventGetType.CoinRewardInDungeon:
                    if (coinEvent.regionIds.Contains(regionId)
                        && (dungeonId == -1 || coinEvent.dungeonIds.Count == 0 || coinEvent.dungeonIds.Contains(dungeonId)))
                    {
                        return coinEvent.info;
                    }
                    break;
            }
        }
        return null;
    }

    public bool IsValidCoinUseEvent(CoinEventUseType useType)
    {
        return GetCoinEventInfo(useType) != null;
    }

    /// <summary>
    /// The coin event whose coin is in play now (earned or still spendable).
    /// </summary>
    EventCoinEvent GetCurrentCoinEvent()
    {
        DateTime now = UtilFunc.GetUtcNow();
        return coinEventList.Find(e => IsCoinUsable(e, now));
    }

    static bool IsCoinUsable(EventCoinEvent coinEvent, DateTime now)
    {
        return coinEvent.startTime <= now && now < coinEvent.funcEndTime;
    }

    #endregion

    #region Payment events

    /// <summary>
    /// The payment event of eventType running now, null when there is none.
    /// </summary>
    public PaymentEventInfo GetEnablePaymentEvent(PaymentEventType eventType)
    {
        DateTime now = UtilFunc.GetUtcNow();
        return paymentEventList.Find(e => e.eventType == eventType && e.startTime <= now && now < e.endTime);
    }

    #endregion
}
