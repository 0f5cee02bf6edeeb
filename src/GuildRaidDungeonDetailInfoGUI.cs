using UnityEngine;

/// <summary>
/// The dungeon details panel of a guild raid boss: the boss's dungeon, the raid's week, the
/// player's best score of the day and the team that will fight. The enter button starts the raid
/// (its score counts for the guild); the practice button starts a practice run, whose score is not
/// kept. The server refuses a boss of another day (WrongDay) and any start while it tallies the
/// raid (WhildCheckTime); the player is told so.
/// </summary>
public class GuildRaidDungeonDetailInfoGUI : DungeonDetailPanelGUI
{
    [SerializeField]
    private UILabel uiWeekLabel;
    [SerializeField]
    private UILabel uiMyScoreTitle;
    [SerializeField]
    private UILabel uiMyScore;
    [SerializeField]
    private UIButton uiPracticeButton;
    [SerializeField]
    public DungeonDetailInfoAttackTeamGUI uiAttackTeam;

    protected override void Awake()
    {
        base.Awake();
        if (uiMyScoreTitle != null)
            uiMyScoreTitle.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);
        if (uiPracticeButton != null)
        {
            uiPracticeButton.titleText = StringTableManager.GetString(UIText.WorldBossDungeonDetailInfoPractice);
            UIEventListener.Get(uiPracticeButton.gameObject).onClick += OnPracticeButtonPressed;
        }
    }

    protected override void OnEnable()
    {
        EventGenerator.instance.OnUpdateGuildRaidEvent += OnGuildRaidEvent;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateGuildRaidEvent -= OnGuildRaidEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (uiPracticeButton != null)
            UIEventListener.Get(uiPracticeButton.gameObject).onClick -= OnPracticeButtonPressed;
    }

    /// <summary>
    /// Shows a guild raid boss.
    /// </summary>
    public void UpdateDisplay(DungeonData dungeon)
    {
        ShowDungeon(dungeon);
        if (dungeon == null)
            return;

        GuildRaidManager guildRaid = GuildRaidManager.instance;
        if (uiWeekLabel != null)
            uiWeekLabel.text = string.Format(StringTableManager.GetString(UIText.GuildRaidWeekCount), guildRaid.weekCount);
        if (uiMyScore != null)
            uiMyScore.text = string.Format(StringTableManager.GetString(UIText.StatInteger), guildRaid.myScore);

        if (uiAttackTeam != null)
            uiAttackTeam.SetTeam(AttackTeamManager.instance, dungeon.combatpower, true);
    }

    protected override bool SendStartGame()
    {
        return NetworkManager.instance.SendStartGuildRaid(string.Format("{0:X}", currentDungeon.dgId), Global.INVALID_VALUE, Global.INVALID_VALUE, AttackTeamManager.instance.GetTeamCombatPower());
    }

    private void OnPracticeButtonPressed(GameObject go)
    {
        if (currentDungeon == null)
            return;

        SoundManager.PlaySFX(UISoundType.Button_GoDungeon, gameObject);
        NetworkManager.instance.SendStartGuildRaidPractice(string.Format("{0:X}", currentDungeon.dgId), Global.INVALID_VALUE, Global.INVALID_VALUE, AttackTeamManager.instance.GetTeamCombatPower());
    }

    private void OnGuildRaidEvent(GuildRaidEventType raidEvent)
    {
        switch (raidEvent)
        {
            case GuildRaidEventType.WrongDay:
                AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.GuildRaidWrongDay));
                break;
            case GuildRaidEventType.WhildCheckTime:
                AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.GuildRaidCheckTimeNotice));
                break;
        }
    }
}
