using System.Collections.Generic;

/// <summary>
/// The player's PVP state: the attack and defence teams, the standing of the current season and
/// of the season last rewarded, PVP stamina, the opponents offered by matching and when matching
/// may be refreshed, the opponent of the match being played, and the PVP team of a lord being
/// visited. The network handlers fill it and raise the PVP network events.
/// </summary>
public class PVPManager
{
    public static PVPManager instance = new PVPManager();

    /// <summary>
    /// A PVP team is one team of four heroes.
    /// </summary>
    public const int TeamMemberCount = 4;

    public TeamManager myPVPTeam = new TeamManager(1, TeamMemberCount, TeamMemberCount);
    public TeamManager myPVPDefenseTeam = new TeamManager(1, TeamMemberCount, TeamMemberCount);
    /// <summary>
    /// Equipment each defence member wore when the defence team was saved, in team order.
    /// </summary>
    public List<List<HiredSoldierEquip>> myPVPDefenseTeamDecks = new List<List<HiredSoldierEquip>>();
    /// <summary>
    /// The PVP team of the lord being visited (VisitMode.PVP / PVPResult).
    /// </summary>
    public TeamManager visiteePVPTeam = new TeamManager(1, TeamMemberCount, TeamMemberCount);

    public PVPStaminaInfo myPVPStaminaInfo = new PVPStaminaInfo();
    public PVPRankInfo myRankInfo = new PVPRankInfo();
    /// <summary>
    /// The season whose reward was taken last, as PVPGetRewardGUI shows it.
    /// </summary>
    public PVPRankInfo seasonRewardInfo = new PVPRankInfo();

    /// <summary>
    /// The opponent of the match being played.
    /// </summary>
    public PVPOpponentTeam oppPVPTeam = new PVPOpponentTeam();
    /// <summary>
    /// The opponents matching offered, in the order sent, and the sort the server applied.
    /// </summary>
    public List<PVPOpponentTeam> matchingPVPTeams = new List<PVPOpponentTeam>();
    public int matchingSortType;

    /// <summary>
    /// 1 when matching may be refreshed at once, 0 while it has to wait; nextMatchingRefreshSecond
    /// is the GameRule.totalSecond from which it may.
    /// </summary>
    public int matchingRefreshCondition = 1;
    public double nextMatchingRefreshSecond;

    /// <summary>
    /// Combat power the dimension break matches opponents against: the PVP attack team's.
    /// </summary>
    public int dimensionBreakMatchingCP;

    #region Teams
    /// <summary>
    /// The attack team as the server keeps it (login, or the team just registered).
    /// </summary>
    public void SetMyPVPTeam(long[] attackTeams)
    {
        myPVPTeam.SetMembers(attackTeams);
    }

    /// <summary>
    /// The defence team and the equipment saved with each member.
    /// </summary>
    public void SetMyPVPDefenseTeam(long[] defenseTeams, List<List<HiredSoldierEquip>> defenseTeamDecks)
    {
        myPVPDefenseTeam.SetMembers(defenseTeams);
        myPVPDefenseTeamDecks = defenseTeamDecks != null ? defenseTeamDecks : new List<List<HiredSoldierEquip>>();
    }

    /// <summary>
    /// The opponent of the match about to start.
    /// </summary>
    public void SetOppPVPTeam(MatchingLordInfo opponent)
    {
        oppPVPTeam = new PVPOpponentTeam(opponent);
    }

    /// <summary>
    /// The opponents of a matching reply replace those held.
    /// </summary>
    public void SetMyMatchingPVPTeams(List<MatchingLordInfo> matchingList, int sortType)
    {
        matchingPVPTeams.Clear();
        matchingSortType = sortType;
        if (matchingList == null)
            return;

        foreach (MatchingLordInfo info in matchingList)
        {
            if (info != null)
                matchingPVPTeams.Add(new PVPOpponentTeam(info));
        }
    }

    /// <summary>
    /// When matching may next be refreshed: condition 1 means at once; otherwise after
    /// nextRefreshSec seconds from now.
    /// </summary>
    public void SetMyPVPResetMatchingInfo(int nextRefreshCondition, double nextRefreshSec)
    {
        matchingRefreshCondition = nextRefreshCondition;
        nextMatchingRefreshSecond = GameRule.totalSecond + (nextRefreshSec > 0d ? nextRefreshSec : 0d);
    }
    #endregion

    #region Dimension break
    /// <summary>
    /// At lobby entry the matching combat power starts from the PVP attack team loaded at login.
    /// </summary>
    public void InitDimensionBreakMatchingCP()
    {
        dimensionBreakMatchingCP = myPVPTeam.GetTeamCP();
    }

    public void SetDimensionBreakMatchingCP(int combatPower)
    {
        dimensionBreakMatchingCP = combatPower;
    }
    #endregion

    #region Rank and stamina
    /// <summary>
    /// The player's standing in the current season (rank already one-based) and the PVP stamina
    /// sent with it.
    /// </summary>
    public void SetMyRankInfoWithPVPStaminaInfo(Result_GET_MY_RANKING_INFO_PVP result)
    {
        if (result == null)
            return;

        myRankInfo.season = result.season;
        myRankInfo.rank = result.my_rank;
        myRankInfo.rankRate = result.my_rank_rate;
        myRankInfo.honourPoint = result.pvp_point;
        myRankInfo.grade = DataFunc.ConvertHexU32(result.grade_code);
        myRankInfo.UpdateHasSeasonReward(result.is_season_reward);

        SetStamina(result.pvp_stamina_update_info);
    }

    public void SetMyPVPStaminaInfo(Result_UPDATE_STAMINA_TIME_PVP result)
    {
        if (result == null)
            return;

        SetStamina(result.pvp_stamina_update_info);
    }

    private void SetStamina(PVPStaminaUpdateInfo info)
    {
        if (info == null)
            return;

        PVPStaminaInfo.Data data = new PVPStaminaInfo.Data();
        data.curValue = info.left_stamina;
        data.maxValue = info.max_stamina;
        myPVPStaminaInfo.SetData(data);
    }
    #endregion

    #region Reward
    /// <summary>
    /// Keeps the standing of the season rewarded (the server's rank made one-based) and applies
    /// the reward: the lord's new values and the item stacks, each announced.
    /// </summary>
    public void TakeAndApplyReward(Result_REQ_MY_REWARD_PVP result)
    {
        if (result == null)
            return;

        PVPRankInfo rewarded = new PVPRankInfo();
        rewarded.season = result.season;
        rewarded.rank = result.ranking_num + 1;
        rewarded.rankRate = result.rank_rate;
        rewarded.grade = DataFunc.ConvertHexU32(result.grade_code);
        seasonRewardInfo = rewarded;

        if (result.lord_info != null)
        {
            LordFlag flag = LordUserManager.instance.UpdateServerData(result.lord_info, false);
            EventGenerator.instance.UpdateLordInfo(flag);
        }

        if (result.items != null)
        {
            foreach (ItemInfo item in result.items)
            {
                if (item == null)
                    continue;

                InventoryItemManager.instance.UpdateItem(item);
                EventGenerator.instance.UpdateItem(DataFunc.ConvertHexU32(item.item_code));
            }
        }
    }
    #endregion

    /// <summary>
    /// The match is set up (dungeon, opponent, scene type): the dungeon windows hand over to the
    /// battle as after any dungeon start.
    /// </summary>
    public void OnStartGameCompleted()
    {
        GUIManager.instance.dungeonGUIManager.OnStartGameCompleted();
    }
}
