using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The event banner of a region's dungeon list: the event of the region nearest in time
/// (EventManager.GetNearEvent), what it gives more of (one tooltip and icon per reward kind) and
/// the time left until it ends, or until it starts when it has not begun. Hidden when the region
/// has no event running or to come.
/// </summary>
public class EventRegionInfoUI : MonoBehaviour
{
    [SerializeField]
    private UILabel uiEventTitle;
    [SerializeField]
    private UILabel uiEventDesc;
    [SerializeField]
    private UILabel uiEventTime;
    /// <summary>
    /// One icon per reward kind the event raises, in EventManager.GetEventRewardTypeList order.
    /// </summary>
    [SerializeField]
    private UISprite[] uiRewardTypeIcons;

    private int regionId = -1;
    private GameEventInfo eventInfo;
    private EventTimeLineType timeLineType = EventTimeLineType.None;
    private float elapsedTimeUpdate;

    /// <summary>
    /// The time left is counted down once a second; an event that ends or starts meanwhile is
    /// shown again as it stands.
    /// </summary>
    private void Update()
    {
        if (eventInfo == null)
            return;

        elapsedTimeUpdate += Time.deltaTime;
        if (elapsedTimeUpdate < 1f)
            return;
        elapsedTimeUpdate = 0f;

        EventTimeLineType nowType = eventInfo.GetTimeLineType(UtilFunc.GetUtcNow());
        if (nowType != timeLineType)
            SetEventRegion(regionId);
        else
            UpdateTime();
    }

    /// <summary>
    /// Shows the event of a region (-1 or a region without one hides the banner).
    /// </summary>
    public void SetEventRegion(int regionID)
    {
        regionId = regionID;
        elapsedTimeUpdate = 0f;
        eventInfo = Global.IsInvalidValue(regionID) ? null : EventManager.instance.GetNearEvent(regionID, out timeLineType);

        if (eventInfo == null || timeLineType == EventTimeLineType.End || timeLineType == EventTimeLineType.None)
        {
            eventInfo = null;
            timeLineType = EventTimeLineType.None;
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        RegionData region = RegionDataManager.GetData(regionID);
        string regionName = region != null ? region.regionName : string.Empty;

        if (uiEventTitle != null)
        {
            uiEventTitle.text = timeLineType == EventTimeLineType.Progress
                ? StringTableManager.GetString(UIText.EventRegionInProgress)
                : StringTableManager.GetString(UIText.EventRegionComingSoon);
        }

        List<RewardType> rewardTypes = EventManager.instance.GetEventRewardTypeList(eventInfo);
        if (uiEventDesc != null)
        {
            List<string> lines = new List<string>();
            foreach (RewardType rewardType in rewardTypes)
            {
                string desc = StringTableManager.GetEventDescAsRewardType(rewardType);
                if (string.IsNullOrEmpty(desc) == false)
                    lines.Add(string.Format(desc, regionName));
            }
            uiEventDesc.text = string.Join("\n", lines.ToArray());
        }

        if (uiRewardTypeIcons != null)
        {
            for (int i = 0; i < uiRewardTypeIcons.Length; ++i)
            {
                UISprite icon = uiRewardTypeIcons[i];
                if (icon == null)
                    continue;

                if (i < rewardTypes.Count)
                {
                    icon.atlas = AtlasManager.GetAtlasRewardType(rewardTypes[i]);
                    icon.spriteName = SpriteManager.GetRewardType(rewardTypes[i]);
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }
        }

        UpdateTime();
    }

    private void UpdateTime()
    {
        if (uiEventTime == null || eventInfo == null)
            return;

        DateTime now = UtilFunc.GetUtcNow();
        bool lessThanOneSecond;
        if (timeLineType == EventTimeLineType.Progress)
        {
            string left = GameRule.instance.GetLeftTimeString(eventInfo.GetRunEnd(now), out lessThanOneSecond);
            uiEventTime.text = string.Format(StringTableManager.GetString(UIText.EventRegionEndsIn), left);
        }
        else
        {
            DateTime nextStart = eventInfo.GetNextStart(now);
            if (nextStart == DateTime.MaxValue)
            {
                uiEventTime.text = string.Empty;
                return;
            }
            string left = GameRule.instance.GetLeftTimeString(nextStart, out lessThanOneSecond);
            uiEventTime.text = string.Format(StringTableManager.GetString(UIText.EventRegionStartsIn), left);
        }
    }
}
