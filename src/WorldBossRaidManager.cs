using System;
using System.Collections.Generic;

/// <summary>
/// The world boss raid of the player: the cycle and the player's voyage state, the ship, the boss,
/// the lobby events of the cycle, rankings and trophies, as the WORLDBOSS_* replies give them; the
/// raid team and the score of the battle in progress. The replies' handlers hand their records to
/// the Set… members; the lobby and dungeon windows read the state and the Get… helpers.
/// </summary>
public class WorldBossRaidManager
{
    public static WorldBossRaidManager instance = new WorldBossRaidManager();

    /// <summary>
    /// Value (StringTableManager.GetStringAtValue) texts of the world boss: the lobby NPC's name,
    /// the names of the cycle phases and the trophy notice (a format of the boss level and the
    /// new subjugation count).
    /// </summary>
    public const int NPCNameStringId = 103930;
    public const int CyclePreparationNameStringId = 103931;
    public const int CycleBattleNameStringId = 103932;
    public const int TrophyNotificationStringId = 103933;

    /// <summary>
    /// The world boss NPC's illustration: its atlas and its sprite.
    /// </summary>
    public const string NPCIllustAtlasName = "GUI_WorldBoss_Npc";
    public const string NPCIllustSpriteName = "GUI_WorldBoss_Npc_01";

    private static WorldBossScoreGradeData[] _scoreGradeTable;
    private static WorldBossEventTableData[] _eventTable;

    public WorldBossRaidInfo worldBossRaidInfo = new WorldBossRaidInfo();
    public WorldBossShipInfo worldBossShipInfo = new WorldBossShipInfo();

    /// <summary>
    /// HP of the ship: the ship info's, then during a raid the ship's own as the battle changes it
    /// (OnUpdateStateShip); the result reply sends it back.
    /// </summary>
    public int currentShipHp;
    public int maxHpOfShip;

    /// <summary>
    /// The player's rank and score in the cycle (a rank of 0 or below is unranked) and how many
    /// players the ranking counts.
    /// </summary>
    public WorldBossPacketStructure.RankInfo myRankInfo = new WorldBossPacketStructure.RankInfo();
    public int totalRankCount;

    /// <summary>
    /// The ranking of the cycle and of the previous cycle, by rank (unranked entries last).
    /// </summary>
    public List<WorldBossPacketStructure.RankInfo> currentRankInfoList = new List<WorldBossPacketStructure.RankInfo>();
    public List<WorldBossPacketStructure.RankInfo> prevRankInfoList = new List<WorldBossPacketStructure.RankInfo>();

    /// <summary>
    /// The trophies by boss level, and the contribution ranking by rank.
    /// </summary>
    public List<WorldBossPacketStructure.TrophyInfo> trophyInfoList = new List<WorldBossPacketStructure.TrophyInfo>();
    public List<WorldBossPacketStructure.TrophyStatistic> trophyStatisticList = new List<WorldBossPacketStructure.TrophyStatistic>();

    /// <summary>
    /// Subjugations per boss level (index 0 is level 1) as last told; null until the first count
    /// after InitWorldBossRaidManager, which only sets it. The notices of counts that rose wait in
    /// trophyNotifications until they are shown.
    /// </summary>
    public int[] trophyCounts;
    public List<string> trophyNotifications = new List<string>();

    /// <summary>
    /// The lobby events of the cycle, with their table rows.
    /// </summary>
    public List<WorldBossEventInfo> worldBossEventInfo = new List<WorldBossEventInfo>();

    /// <summary>
    /// The raid team: one team of hero instance ids.
    /// </summary>
    public TeamManager myTeam = new TeamManager();

    /// <summary>
    /// Points of the raid battle and the bonus limit of the start reply.
    /// </summary>
    public RaidScoreManager raidScoreManager = new RaidScoreManager();

    /// <summary>
    /// Set while the dungeon window was opened for a practice run, so that going back reopens the
    /// practice popup over the lobby.
    /// </summary>
    public bool isPracticeMode;

    /// <summary>
    /// True once the world boss info (WORLDBOSS_GET_MY_INFO) has been received in this session.
    /// </summary>
    public bool isReceivedWorldBossInfo;

    /// <summary>
    /// True from EnterWorldBossLobby until its reply: the lobby opens on success.
    /// </summary>
    public bool isWaitingEnterLobby;

    public WorldBossRaidManager()
    {
        raidScoreManager.OnUpdateScoreEvent += OnUpdateRaidScore;
    }

    /// <summary>
    /// Forgets everything of an earlier session before the world boss info is applied. The raid
    /// team, which has its own request, and the practice flag stay.
    /// </summary>
    public void InitWorldBossRaidManager()
    {
        CancelEnterLobby();

        worldBossRaidInfo = new WorldBossRaidInfo();
        worldBossShipInfo = new WorldBossShipInfo();
        currentShipHp = 0;
        maxHpOfShip = 0;
        myRankInfo = new WorldBossPacketStructure.RankInfo();
        totalRankCount = 0;
        currentRankInfoList.Clear();
        prevRankInfoList.Clear();
        trophyInfoList.Clear();
        trophyStatisticList.Clear();
        trophyCounts = null;
        trophyNotifications.Clear();
        worldBossEventInfo.Clear();
        isReceivedWorldBossInfo = false;
    }

    #region Server info
    /// <summary>
    /// Applies the world boss info (WORLDBOSS_GET_MY_INFO), at login and on entering the lobby;
    /// its trophy counts are registered by the handlers themselves.
    /// </summary>
    public void SetWorldBossInfo(Result_WORLDBOSS_GET_MY_INFO resultPacket)
    {
        if (resultPacket == null)
            return;

        isReceivedWorldBossInfo = true;
        SetWorldBossCycleInfo(resultPacket.cycle_info);
        SetWorldBossRaidInfoByBattleInfo(resultPacket.battle_info);
        SetWorldBossShipInfo(resultPacket.ship_info);
        SetWorldBossRaidInfoByBossInfo(resultPacket.boss_info);
        SetWorldBossEventInfo(resultPacket.event_info);
        SetMyWorldBossRankInfo(resultPacket.my_rank_info, resultPacket.total_count);
    }

    /// <summary>
    /// Applies the cycle part of the world boss info: number, phase, dates (kept as UTC), region,
    /// world and the pending reward of the previous cycle. A null info changes nothing.
    /// </summary>
    public void SetWorldBossCycleInfo(WorldBossPacketStructure.CycleInfo cycleInfo)
    {
        if (cycleInfo == null)
            return;

        worldBossRaidInfo.cycleNo = cycleInfo.cycle_no;
        worldBossRaidInfo.cycleState = (WorldBossCycleState)cycleInfo.cycle_state;
        worldBossRaidInfo.startDate = ToUtc(cycleInfo.start_date);
        worldBossRaidInfo.battleStartDate = ToUtc(cycleInfo.battle_start_date);
        worldBossRaidInfo.endDate = ToUtc(cycleInfo.end_date);
        worldBossRaidInfo.cycleRegionId = DataFunc.ConvertHexU32(cycleInfo.region_code);
        worldBossRaidInfo.worldType = cycleInfo.world_type;
        worldBossRaidInfo.willGetPreviousCycleReward = cycleInfo.will_get_previous_cycle_reward;
    }

    /// <summary>
    /// Applies the player's voyage state. cycleNo, when valid, is the cycle the state belongs to
    /// (the replies that carry none pass -1 and keep the stored one). The rescue total replaces
    /// the stored one, so a caller that wants the gain reads rescuerCount first. A null info
    /// changes nothing.
    /// </summary>
    public void SetWorldBossRaidInfoByBattleInfo(WorldBossPacketStructure.BattleInfo battleInfo, int cycleNo = Global.INVALID_VALUE)
    {
        if (Global.IsValidValue(cycleNo))
        {
            worldBossRaidInfo.cycleNo = cycleNo;
        }

        if (battleInfo == null)
            return;

        worldBossRaidInfo.myState = (WorldBossMyState)battleInfo.my_state;
        worldBossRaidInfo.endingState = (WorldBossEndingState)battleInfo.ending_state;
        worldBossRaidInfo.voyageCount = battleInfo.voyage_count;
        worldBossRaidInfo.rescuerCount = battleInfo.rescue_count;
        worldBossRaidInfo.lastDoneDate = ToUtc(battleInfo.last_done_date);
    }

    /// <summary>
    /// Applies the ship info: the ship record and the ship's HP. A null info changes nothing.
    /// </summary>
    public void SetWorldBossShipInfo(WorldBossPacketStructure.ShipInfo shipInfo)
    {
        if (shipInfo == null)
            return;

        worldBossShipInfo.SetShipInfo(shipInfo);
        currentShipHp = shipInfo.current_hp;
        maxHpOfShip = shipInfo.max_hp;
    }

    /// <summary>
    /// Applies the boss of the cycle and the HP it has left. A null info changes nothing.
    /// </summary>
    public void SetWorldBossRaidInfoByBossInfo(WorldBossPacketStructure.BossInfo bossInfo)
    {
        if (bossInfo == null)
            return;

        worldBossRaidInfo.bossId = DataFunc.ConvertHexU32(bossInfo.boss_code);
        worldBossRaidInfo.bossLevel = bossInfo.boss_level;
        worldBossRaidInfo.bossHp = bossInfo.current_hp;
        worldBossRaidInfo.bossMaxHp = bossInfo.max_hp;
    }

    /// <summary>
    /// Replaces the lobby events of the cycle with the reply's, each with its row of the event
    /// table (null for a code the table lacks). A reply without events (null) keeps the ones
    /// known.
    /// </summary>
    public void SetWorldBossEventInfo(WorldBossPacketStructure.EventInfo[] eventInfos)
    {
        if (eventInfos == null)
            return;

        worldBossEventInfo.Clear();
        foreach (WorldBossPacketStructure.EventInfo eventInfo in eventInfos)
        {
            if (eventInfo == null)
                continue;

            WorldBossEventInfo info = new WorldBossEventInfo();
            info.eventNo = eventInfo.event_no;
            info.cycleNo = eventInfo.cycle_no;
            info.data = GetEventData(DataFunc.ConvertHexU32(eventInfo.event_code));
            worldBossEventInfo.Add(info);
        }
    }

    /// <summary>
    /// The player's rank and score, with the number of ranked players. A reply without a rank
    /// (null) keeps the one known.
    /// </summary>
    public void SetMyWorldBossRankInfo(WorldBossPacketStructure.RankInfo rankInfo, int totalCount)
    {
        if (rankInfo != null)
        {
            myRankInfo = rankInfo;
        }
        totalRankCount = totalCount;
    }

    public void SetCurrentWorldBossRankInfo(WorldBossPacketStructure.RankInfo[] rankInfos)
    {
        SetRankList(currentRankInfoList, rankInfos);
    }

    public void SetPrevWorldBossRankInfo(WorldBossPacketStructure.RankInfo[] rankInfos)
    {
        SetRankList(prevRankInfoList, rankInfos);
    }

    /// <summary>
    /// The trophies, by boss level; a null list leaves none.
    /// </summary>
    public void SetWorldBossTrophyInfo(WorldBossPacketStructure.TrophyInfo[] trophyInfos)
    {
        trophyInfoList.Clear();
        if (trophyInfos != null)
        {
            foreach (WorldBossPacketStructure.TrophyInfo trophyInfo in trophyInfos)
            {
                if (trophyInfo != null)
                    trophyInfoList.Add(trophyInfo);
            }
        }
        trophyInfoList.Sort((a, b) => a.boss_level.CompareTo(b.boss_level));
    }

    /// <summary>
    /// The contribution ranking, by rank (unranked entries last); a null list leaves none.
    /// </summary>
    public void SetWorldBossTrophyStatistic(WorldBossPacketStructure.TrophyStatistic[] trophyStatistics)
    {
        trophyStatisticList.Clear();
        if (trophyStatistics != null)
        {
            foreach (WorldBossPacketStructure.TrophyStatistic statistic in trophyStatistics)
            {
                if (statistic != null)
                    trophyStatisticList.Add(statistic);
            }
        }
        trophyStatisticList.Sort((a, b) => CompareRank(a.rank, b.rank));
    }

    /// <summary>
    /// Takes the subjugation counts per boss level that a reply carries. Every level whose count
    /// rose since the last counts gets a trophy notice; the first counts after
    /// InitWorldBossRaidManager are only kept. With isNotifyNow the waiting notices are shown at
    /// once (as toasts), else they wait for the next call that shows them (while a battle result is
    /// not on screen yet). A null array adds no notice.
    /// </summary>
    public void RegisterTrophyNotification(int[] trophyUpdateCounts, bool isNotifyNow)
    {
        if (trophyUpdateCounts != null)
        {
            if (trophyCounts != null)
            {
                for (int i = 0; i < trophyUpdateCounts.Length; i++)
                {
                    int before = i < trophyCounts.Length ? trophyCounts[i] : 0;
                    if (trophyUpdateCounts[i] > before)
                    {
                        trophyNotifications.Add(string.Format(StringTableManager.GetStringAtValue(TrophyNotificationStringId), i + 1, trophyUpdateCounts[i]));
                    }
                }
            }
            trophyCounts = (int[])trophyUpdateCounts.Clone();
        }

        if (isNotifyNow)
        {
            foreach (string notification in trophyNotifications)
            {
                MessageBoxManager.instance.toastMessageBox.OpenWindow(notification);
            }
            trophyNotifications.Clear();
        }
    }

    /// <summary>
    /// A failed world boss reply: the server's message, then failEvent (when not None) so the
    /// window that asked can undo its wait. A failed lobby entry also tells the lobby the info is
    /// not available, so it goes back to the world lobby.
    /// </summary>
    public void HandlingWorldBossErrorCode(ResultPacket resultPacket, WorldBossEvent failEvent = WorldBossEvent.None)
    {
        bool wasEnteringLobby = isWaitingEnterLobby;
        CancelEnterLobby();

        AlarmManager.instance.AlarmServerMessage(resultPacket != null ? resultPacket.CMD : string.Empty, resultPacket);

        if (failEvent != WorldBossEvent.None)
        {
            EventGenerator.instance.UpdateWorldBossRaid(failEvent);
        }

        if (wasEnteringLobby)
        {
            EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossInfoNotAvailableEvent);
        }
    }
    #endregion

    #region Lobby
    /// <summary>
    /// Asks for fresh world boss info and opens the world boss lobby (in place of the world lobby)
    /// once it has arrived. A request already waiting is not sent again.
    /// </summary>
    public void EnterWorldBossLobby()
    {
        if (isWaitingEnterLobby)
            return;

        if (NetworkManager.instance.SendEnterWorldBossLobby())
        {
            isWaitingEnterLobby = true;
            EventGenerator.instance.OnUpdateWorldBoss += OnEnterWorldBossLobbyEvent;
        }
    }

    private void OnEnterWorldBossLobbyEvent(WorldBossEvent worldBossEvent)
    {
        if (worldBossEvent != WorldBossEvent.WorldBossEnterWorldBossLobbySuccessedEvent)
            return;

        CancelEnterLobby();
        GUIManager.instance.CloseWindow(WindowType.WorldLobby);
        GUIManager.instance.OpenWindow(WindowType.WorldBossLobby);
    }

    private void CancelEnterLobby()
    {
        isWaitingEnterLobby = false;
        EventGenerator.instance.OnUpdateWorldBoss -= OnEnterWorldBossLobbyEvent;
    }

    /// <summary>
    /// Whether the world boss can be entered: its info has arrived, a cycle is running and it has
    /// not ended.
    /// </summary>
    public bool isOpenWorldBoss()
    {
        if (isReceivedWorldBossInfo == false || worldBossRaidInfo.cycleNo <= 0)
            return false;

        if (worldBossRaidInfo.endDate != DateTime.MinValue && GetNow() >= worldBossRaidInfo.endDate)
            return false;

        return true;
    }

    /// <summary>
    /// Whether the player has finished today's voyage: the last one was finished on today's date
    /// of the game's time zone.
    /// </summary>
    public bool isDoneWorldBossToday()
    {
        if (worldBossRaidInfo.lastDoneDate == DateTime.MinValue)
            return false;

        return ToGameDate(worldBossRaidInfo.lastDoneDate) == ToGameDate(GetNow());
    }

    /// <summary>
    /// The sprite of the cycle's phase: "WorldBoss_Cycle_Preparation" or "WorldBoss_Cycle_Battle".
    /// </summary>
    public string GetCycleIconAsWorldBossCycle()
    {
        return "WorldBoss_Cycle_" + worldBossRaidInfo.cycleState;
    }

    /// <summary>
    /// The name of the cycle's phase.
    /// </summary>
    public string GetCycleNameAsWorldBossCycle()
    {
        switch (worldBossRaidInfo.cycleState)
        {
            case WorldBossCycleState.Battle:
                return StringTableManager.GetStringAtValue(CycleBattleNameStringId);
            default:
                return StringTableManager.GetStringAtValue(CyclePreparationNameStringId);
        }
    }

    /// <summary>
    /// The time left in the cycle's phase: until the battle starts during preparation, until the
    /// cycle ends during the battle; "-" while that time is not known.
    /// </summary>
    public string GetLeftTimeAsWorldBossCycle()
    {
        DateTime limit = worldBossRaidInfo.cycleState == WorldBossCycleState.Preparation ? worldBossRaidInfo.battleStartDate : worldBossRaidInfo.endDate;
        if (limit == DateTime.MinValue)
            return "-";

        bool lessThanOneSecond;
        return GameRule.instance.GetLeftTimeString(limit, out lessThanOneSecond);
    }

    /// <summary>
    /// The grade a cycle score reaches: the highest of the grade table whose score it has; None
    /// below the first.
    /// </summary>
    public WorldBossScoreGradeType GetGradeTypeAsWorldBossScore(long score)
    {
        WorldBossScoreGradeData reached = null;
        foreach (WorldBossScoreGradeData row in GetScoreGradeTable())
        {
            if (row.needScore > score)
                break;
            reached = row;
        }
        return reached != null ? (WorldBossScoreGradeType)reached.grade : WorldBossScoreGradeType.None;
    }

    /// <summary>
    /// The score of the next grade above a score; 0 when the score has the highest grade.
    /// </summary>
    public double GetNextScoreAsWorldBossScore(long score)
    {
        foreach (WorldBossScoreGradeData row in GetScoreGradeTable())
        {
            if (row.needScore > score)
                return row.needScore;
        }
        return 0d;
    }

    /// <summary>
    /// Opens the NPC dialog with a line of the string table (each line of the text is one page),
    /// shown by the world boss NPC; onClose runs once when the dialog has been read to the end (at
    /// once when the dialog window cannot open).
    /// </summary>
    public void OpenWorldBossNPCDialog(int npclineId, Action onClose)
    {
        NPCDialogGUI dialog = GUIManager.instance.OpenAndReturnWindow(WindowType.NPCDialogGUI) as NPCDialogGUI;
        if (dialog == null)
        {
            if (onClose != null)
                onClose();
            return;
        }

        List<string> script = new List<string>();
        foreach (string line in StringTableManager.GetStringAtValue(npclineId).Split('\n'))
        {
            if (string.IsNullOrEmpty(line.Trim()) == false)
                script.Add(line.Trim());
        }

        dialog.SetScript(script);
        dialog.SetNPCIllust(AtlasManager.GetAtlasSelfInIcon(NPCIllustAtlasName), NPCIllustSpriteName);
        dialog.SetNPCName(StringTableManager.GetStringAtValue(NPCNameStringId));
        NPCDialogCloseHandler closeHandler = new NPCDialogCloseHandler(dialog, onClose);
        dialog.OnScriptOver += closeHandler.OnScriptOver;
    }

    /// <summary>
    /// Runs a dialog's close action once, then unhooks itself.
    /// </summary>
    private class NPCDialogCloseHandler
    {
        private readonly WindowGUI dialog;
        private readonly Action onClose;

        public NPCDialogCloseHandler(WindowGUI dialog, Action onClose)
        {
            this.dialog = dialog;
            this.onClose = onClose;
        }

        public void OnScriptOver()
        {
            NPCDialogGUI npcDialog = dialog as NPCDialogGUI;
            if (npcDialog != null)
                npcDialog.OnScriptOver -= OnScriptOver;
            if (onClose != null)
                onClose();
        }
    }
    #endregion

    #region Battle
    /// <summary>
    /// The start reply has been applied: the battle's points start from 0 and the dungeon starts
    /// as any other does.
    /// </summary>
    public void OnStartGameCompleted()
    {
        raidScoreManager.OnUpdateScoreInit();
        SaveWorldBossRaidBasis();
        GUIManager.instance.dungeonGUIManager.OnStartGameCompleted();
    }

    /// <summary>
    /// Handler of the ship's stats (the "crystal" stage object): keeps its HP as the ship's and
    /// writes it into the battle's snapshot.
    /// </summary>
    public void OnUpdateStateShip(Character owner)
    {
        if (owner == null || owner.stats == null)
            return;

        currentShipHp = owner.stats.hp;
        SaveWorldBossRaidBasis();
    }

    private void OnUpdateRaidScore(int currentPoint, int point)
    {
        SaveWorldBossRaidBasis();
    }

    /// <summary>
    /// Writes the cycle, the points and the ship's HP into the snapshot of the battle in
    /// progress (none is written when there is no snapshot), so a cancelled raid can report them.
    /// </summary>
    private void SaveWorldBossRaidBasis()
    {
        if (GameSnapShotSystem.IsExistSnapShot() == false)
            return;

        GameSnapShotSystem.BasisSnapInfo.WorldBossRaidBasisSnapInfo basis = GameSnapShotSystem.instance.basisSnapInfo.worldBossRaidBasis;
        if (basis == null)
        {
            basis = new GameSnapShotSystem.BasisSnapInfo.WorldBossRaidBasisSnapInfo();
            GameSnapShotSystem.instance.basisSnapInfo.worldBossRaidBasis = basis;
        }
        basis.cycleNo = worldBossRaidInfo.cycleNo;
        basis.addPoint = raidScoreManager.addPoint;
        basis.currentShipHp = currentShipHp;
        GameSnapShotSystem.instance.SaveSnapShot();
    }
    #endregion

    #region Helpers
    private static void SetRankList(List<WorldBossPacketStructure.RankInfo> list, WorldBossPacketStructure.RankInfo[] rankInfos)
    {
        list.Clear();
        if (rankInfos != null)
        {
            foreach (WorldBossPacketStructure.RankInfo rankInfo in rankInfos)
            {
                if (rankInfo != null)
                    list.Add(rankInfo);
            }
        }
        list.Sort((a, b) => CompareRank(a.rank, b.rank));
    }

    /// <summary>
    /// Ascending ranks, unranked (0 or below) after every ranked one.
    /// </summary>
    private static int CompareRank(long a, long b)
    {
        bool aRanked = a > 0;
        bool bRanked = b > 0;
        if (aRanked != bRanked)
            return aRanked ? -1 : 1;
        return a.CompareTo(b);
    }

    private static WorldBossScoreGradeData[] GetScoreGradeTable()
    {
        if (_scoreGradeTable == null)
        {
            _scoreGradeTable = GameTable.Load<WorldBossScoreGradeData>("WorldBossScoreGradeTable");
            Array.Sort(_scoreGradeTable, (a, b) => a.needScore.CompareTo(b.needScore));
        }
        return _scoreGradeTable;
    }

    /// <summary>
    /// The row of the world boss event table with that id; null when there is none.
    /// </summary>
    private static WorldBossEventData GetEventData(int eventId)
    {
        if (_eventTable == null)
        {
            _eventTable = GameTable.Load<WorldBossEventTableData>("WorldBossEventTable");
        }
        return Array.Find(_eventTable, row => row.eventId == eventId);
    }

    private static DateTime GetNow()
    {
        DateTime now = UtilFunc.GetCurrentTimeAsUniversalTimeFromGamsStart();
        return now != DateTime.MinValue ? now : UtilFunc.GetUtcNow();
    }

    private static DateTime ToUtc(DateTime serverTime)
    {
        return serverTime == DateTime.MinValue ? DateTime.MinValue : UtilFunc.ToUniversalTime(serverTime);
    }

    /// <summary>
    /// The calendar date of a UTC time in the game's time zone.
    /// </summary>
    private static DateTime ToGameDate(DateTime utcTime)
    {
        return utcTime.AddMinutes(-UtilFunc.GetGameTimeZoneOffset()).Date;
    }
    #endregion
}
