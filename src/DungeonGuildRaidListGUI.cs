using UnityEngine;

/// <summary>
/// The guild raid's map in the dungeon list window. The window asks the server for the guild raid
/// on every opening (SendGuildRaidList); the bosses are laid out and the raid's week and the
/// player's best score of the day shown when the answer comes (GuildRaidEventType
/// OpenGuildRaidList). While the server tallies the raid (WhildCheckTime) the bosses are hidden
/// behind the tally notice.
/// </summary>
public class DungeonGuildRaidListGUI : DungeonListGUI
{
    [SerializeField]
    private UILabel uiWeekLabel;
    [SerializeField]
    private UILabel uiMyScoreTitle;
    [SerializeField]
    private UILabel uiMyScore;
    [SerializeField]
    private GameObject uiCheckTimeNotice;
    [SerializeField]
    private UILabel uiCheckTimeLabel;

    private void Awake()
    {
        if (uiMyScoreTitle != null)
            uiMyScoreTitle.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);
        if (uiCheckTimeLabel != null)
            uiCheckTimeLabel.text = StringTableManager.GetString(UIText.GuildRaidCheckTimeNotice);
    }

    private void OnEnable()
    {
        EventGenerator.instance.OnUpdateGuildRaidEvent += OnGuildRaidEvent;
    }

    private void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateGuildRaidEvent -= OnGuildRaidEvent;
    }

    public override void Activate()
    {
        if (uiCheckTimeNotice != null)
            uiCheckTimeNotice.SetActive(false);

        base.Activate();
        UpdateGuildRaidInfo();
    }

    public override void UpdateRegionInfo()
    {
        base.UpdateRegionInfo();
        UpdateGuildRaidInfo();
    }

    private void UpdateGuildRaidInfo()
    {
        GuildRaidManager guildRaid = GuildRaidManager.instance;
        bool hasList = guildRaid.guildRaidList != null;

        if (uiWeekLabel != null)
            uiWeekLabel.text = hasList ? string.Format(StringTableManager.GetString(UIText.GuildRaidWeekCount), guildRaid.weekCount) : string.Empty;
        if (uiMyScore != null)
            uiMyScore.text = hasList ? string.Format(StringTableManager.GetString(UIText.StatInteger), guildRaid.myScore) : "-";
    }

    private void OnGuildRaidEvent(GuildRaidEventType raidEvent)
    {
        switch (raidEvent)
        {
            case GuildRaidEventType.OpenGuildRaidList:
                if (uiCheckTimeNotice != null)
                    uiCheckTimeNotice.SetActive(false);
                UpdateRegionInfo();
                if (isActivated)
                    base.Activate();
                break;

            case GuildRaidEventType.WhildCheckTime:
                for (int i = 0; i < dungeonElements.Count; ++i)
                {
                    if (dungeonElements[i] != null)
                        dungeonElements[i].gameObject.SetActive(false);
                }
                if (uiCheckTimeNotice != null)
                    uiCheckTimeNotice.SetActive(true);
                break;
        }
    }
}
