using System.Collections.Generic;

/// <summary>
/// The player's guild as the guild replies give it: the player's standing and guild with its
/// members, the guild the guild screens show (the player's own or a visited one), the lists of
/// the guild windows (recommended and inviting guilds, join requests, members to invite), the
/// guild attendance and what the guild windows keep between a request and its reply (the guild
/// being founded, the notice and directing data, the friend visit replies, the window to go back
/// to).
/// </summary>
public class GuildSystemManager
{
    public static GuildSystemManager instance = new GuildSystemManager();

    /// <summary>
    /// The player's own standing: NoMember, Member or Master.
    /// </summary>
    public GuildUserType guildUserType = GuildUserType.NoMember;
    /// <summary>
    /// The player's guild (null without one) and its members.
    /// </summary>
    public GuildCustomInfo myGuildInfo;
    public List<GuildCustomMember> myGuildMembers = new List<GuildCustomMember>();

    /// <summary>
    /// The guild the guild screens show and the player's role in it: the player's own guild, or
    /// while visiting the visited guild as VisitMember.
    /// </summary>
    public GuildUserInfo guilduserinfo = new GuildUserInfo();

    /// <summary>
    /// The visited guild (null when not visiting) and its members (empty for a friend's guild,
    /// whose members are not sent).
    /// </summary>
    public GuildCustomInfo visitGuildInfo;
    public List<GuildCustomMember> visitGuildMembers = new List<GuildCustomMember>();

    /// <summary>
    /// Set while a player without a guild visits a recommended guild, so the recommend list is
    /// not refreshed under the visit; cleared when the visit ends.
    /// </summary>
    public bool IsReceommendGuildLock;

    /// <summary>
    /// The friend (or PVP opponent) visit reply and the lord visited, kept while the visited
    /// lord's guild is asked for; the guild reply then shows the visit from them.
    /// </summary>
    public Result_VISIT_FRIEND resultFriendPacketData;
    public Result_GET_VISIT_ATTACK_TEAM_PVP resutlPvpPacketData;
    public long resultlordidx = Global.INVALID_VALUE;

    /// <summary>
    /// Guilds recommended to a player without a guild, and guilds that invited the player.
    /// </summary>
    public List<GuildInfo> recommendGuildList = new List<GuildInfo>();
    public List<GuildInfo> invitedGuildList = new List<GuildInfo>();

    /// <summary>
    /// The master's lists: lords asking to join, lords that may be invited (those already invited
    /// left out), and lords invited since.
    /// </summary>
    public List<LordFriend> requestMemberList = new List<LordFriend>();
    public List<LordFriend> recommendMemberList = new List<LordFriend>();
    public List<long> invitedMemberIdxList = new List<long>();

    /// <summary>
    /// Guild attendance: whether the lobby shows it (the guild has an attendance count), whether
    /// today's attendance reward was taken, and the previous day's attendance (its reward count)
    /// with whether that reward was received.
    /// </summary>
    public bool isAttendanceOnLobby;
    public bool isGetTodayAttendance;
    public int guildAttendanceRewardCount;
    public bool isReceivedAttendanceReward;

    /// <summary>
    /// The directing the guild lobby plays when it opens next (the founding of the guild), with
    /// its data; None when there is none.
    /// </summary>
    public GuildDirectingEvent guildDirectingEvent = GuildDirectingEvent.None;
    public GuildReserveEventData guildDirectingReserveData;

    /// <summary>
    /// What the guild notices show: the player's guild's name (kept up to date here) and the
    /// member the last management action was about (set by the window that sent it).
    /// </summary>
    public GuildReserveEventData guildReserveData = new GuildReserveEventData();

    /// <summary>
    /// The guild being founded, filled by the founding window.
    /// </summary>
    public GuildBuildData guildBuildData = new GuildBuildData();

    /// <summary>
    /// An intro message waiting to be sent after the notice change in progress; null when none.
    /// </summary>
    public string tempIntroMessage;

    /// <summary>
    /// Windows the guild screens left for another one (a visit, a friendly match), last on top;
    /// PopWindowType opens the last again.
    /// </summary>
    public List<WindowType> windowTypeStack = new List<WindowType>();

    #region My guild
    /// <summary>
    /// Takes the player's guild and its members; the player's standing comes from the player's
    /// entry in the members (Member when the list lacks it), NoMember without a guild. The guild
    /// screens show it unless a visit is shown. With isOpenLobby the guild lobby opens on it.
    /// </summary>
    public void SetMyGuildState(GuildInfo guildInfo, List<GuildCustomMember> guildMembers, bool isOpenLobby = false)
    {
        SetMyGuildInfo(guildInfo, guildMembers);

        if (isOpenLobby)
        {
            OpenGuildLobby();
        }
    }

    /// <summary>
    /// Takes the player's guild and its members, as SetMyGuildState, without opening anything. A
    /// guild just founded gets the emblem chosen for it.
    /// </summary>
    public void SetMyGuildInfo(GuildInfo guildInfo, List<GuildCustomMember> guildMembers)
    {
        if (guildInfo == null || Global.IsInvalidValue(guildInfo.guild_idx))
        {
            guildUserType = GuildUserType.NoMember;
            myGuildInfo = null;
            myGuildMembers.Clear();
        }
        else
        {
            if (myGuildInfo == null || myGuildInfo.guild_idx != guildInfo.guild_idx)
            {
                myGuildInfo = new GuildCustomInfo(guildInfo);
                if (guildDirectingEvent == GuildDirectingEvent.GuildBuild && guildBuildData.guildName == guildInfo.guild_name)
                {
                    myGuildInfo.SetGuildMark(guildBuildData.emblemPanel, guildBuildData.emblemLogo);
                }
            }
            else
            {
                myGuildInfo.Update(guildInfo);
            }

            myGuildMembers.Clear();
            if (guildMembers != null)
            {
                myGuildMembers.AddRange(guildMembers);
            }

            GuildCustomMember me = myGuildMembers.Find(member => member != null && member.lordIdx == LordUserManager.instance.lordData.lordID);
            guildUserType = (me != null && me.userType == GuildUserType.Master) ? GuildUserType.Master : GuildUserType.Member;
        }

        guildReserveData.guildname = myGuildInfo != null ? myGuildInfo.guild_name : string.Empty;

        if (visitGuildInfo == null)
        {
            ShowMyGuild();
        }
    }

    /// <summary>
    /// The player's guild after a change (the emblem reply): its info is updated, the members
    /// stay.
    /// </summary>
    public void UpdateMyGuildInfo(GuildInfo guildInfo)
    {
        if (guildInfo == null)
            return;

        if (myGuildInfo == null)
        {
            myGuildInfo = new GuildCustomInfo(guildInfo);
        }
        else
        {
            myGuildInfo.Update(guildInfo);
        }
        guildReserveData.guildname = myGuildInfo.guild_name;

        if (visitGuildInfo == null)
        {
            ShowMyGuild();
        }
    }

    public void UpdateMyGuildName(string guildName)
    {
        if (myGuildInfo == null || guildName == null)
            return;

        myGuildInfo.guild_name = guildName;
        guildReserveData.guildname = guildName;
    }

    /// <summary>
    /// The player has left the guild: no guild, no members or master's lists, attendance and the
    /// pending guild actions forgotten.
    /// </summary>
    public void ClearGuildMyInfo()
    {
        guildUserType = GuildUserType.NoMember;
        myGuildInfo = null;
        myGuildMembers.Clear();
        requestMemberList.Clear();
        recommendMemberList.Clear();
        invitedMemberIdxList.Clear();
        InitGuildAttInfo();
        guildDirectingEvent = GuildDirectingEvent.None;
        guildDirectingReserveData = null;
        guildReserveData.guildname = string.Empty;
        tempIntroMessage = null;

        if (visitGuildInfo == null)
        {
            ShowMyGuild();
        }
    }

    /// <summary>
    /// Forgets the members and the join requests, so they are asked for again (after the master
    /// handed the guild over).
    /// </summary>
    public void ClearMemberInfo()
    {
        myGuildMembers.Clear();
        requestMemberList.Clear();
    }

    private void ShowMyGuild()
    {
        guilduserinfo.userType = guildUserType;
        guilduserinfo.guildInfo = myGuildInfo;
        guilduserinfo.guildMembers = myGuildMembers;
    }
    #endregion

    #region Guild menu
    /// <summary>
    /// Opens the guild menu. After a request that changed the player's guild (joining, founding)
    /// the player's guild is asked for again and the lobby opens once it has arrived.
    /// </summary>
    public void OpenGuildMenu(GuildMenuOpenType openType)
    {
        switch (openType)
        {
            case GuildMenuOpenType.ResultNetworkRequstGuild:
                EventGenerator.instance.OnUpdatePostAfterReqGuildInfo += OpenGuildLobby;
                if (NetworkManager.instance.SendGetMyGuildReRequestInfomation() == false)
                {
                    EventGenerator.instance.OnUpdatePostAfterReqGuildInfo -= OpenGuildLobby;
                }
                break;
        }
    }

    /// <summary>
    /// Opens the guild lobby on the player's own guild (a visit shown ends). Without a guild the
    /// recommended guilds are asked for, whose reply opens the lobby.
    /// </summary>
    private void OpenGuildLobby()
    {
        ClearVisit();

        if (guildUserType == GuildUserType.NoMember)
        {
            NetworkManager.instance.SendGetRecommendGuildListAfterLeaveGuild();
        }
        else
        {
            EventGenerator.instance.UpdateGuildOpenLobby(guildUserType);
        }
    }

    /// <summary>
    /// Remembers the window the guild screens leave, for PopWindowType.
    /// </summary>
    public void PushWindowType(WindowType windowType)
    {
        windowTypeStack.Add(windowType);
    }

    /// <summary>
    /// Opens again the window last left (a visit or a match that failed leaves the player where
    /// they were); nothing when none was left.
    /// </summary>
    public void PopWindowType()
    {
        if (windowTypeStack.Count == 0)
            return;

        WindowType windowType = windowTypeStack[windowTypeStack.Count - 1];
        windowTypeStack.RemoveAt(windowTypeStack.Count - 1);
        GUIManager.instance.OpenWindow(windowType);
    }

    /// <summary>
    /// Keeps the directing the lobby plays when it opens next; None (with no data) drops it.
    /// </summary>
    public void SetGuildDirectingEvent(GuildDirectingEvent directingEvent, GuildReserveEventData reserveEventData = null)
    {
        guildDirectingEvent = directingEvent;
        guildDirectingReserveData = directingEvent == GuildDirectingEvent.None ? null : reserveEventData;
    }
    #endregion

    #region Visit
    /// <summary>
    /// Keeps the visit reply (of a friend, or of a PVP opponent) and the lord visited while the
    /// lord's guild is asked for; nulls and -1 forget them.
    /// </summary>
    public void SetGuildVisitInfo(Result_VISIT_FRIEND friendPacketData, Result_GET_VISIT_ATTACK_TEAM_PVP pvpPacketData, long lordIdx)
    {
        resultFriendPacketData = friendPacketData;
        resutlPvpPacketData = pvpPacketData;
        resultlordidx = lordIdx;
    }

    /// <summary>
    /// Shows a visited guild (as VisitMember); null, or a lord without a guild, ends the visit:
    /// the player's own guild is shown again and the recommend lock is released.
    /// </summary>
    public void SetVisitGuildInfo(GuildInfo guildInfo)
    {
        if (guildInfo == null || Global.IsInvalidValue(guildInfo.guild_idx))
        {
            ClearVisit();
            return;
        }

        visitGuildInfo = new GuildCustomInfo(guildInfo);
        guilduserinfo.userType = GuildUserType.VisitMember;
        guilduserinfo.guildInfo = visitGuildInfo;
        guilduserinfo.guildMembers = visitGuildMembers;
    }

    /// <summary>
    /// The members of the visited guild; null leaves none.
    /// </summary>
    public void SetVisitGuildMemberInfo(List<GuildCustomMember> guildMembers)
    {
        visitGuildMembers.Clear();
        if (guildMembers != null)
        {
            visitGuildMembers.AddRange(guildMembers);
        }
    }

    private void ClearVisit()
    {
        visitGuildInfo = null;
        visitGuildMembers.Clear();
        IsReceommendGuildLock = false;
        ShowMyGuild();
    }
    #endregion

    #region Lists
    public void UpdateRecommendGuildList(List<GuildInfo> guildList)
    {
        recommendGuildList.Clear();
        if (guildList != null)
        {
            recommendGuildList.AddRange(guildList);
        }
    }

    public void UpdateInvitedGuildList(List<GuildInfo> guildList)
    {
        invitedGuildList.Clear();
        if (guildList != null)
        {
            invitedGuildList.AddRange(guildList);
        }
    }

    /// <summary>
    /// The lords asking to join the player's guild.
    /// </summary>
    public void UpdateRequestMember(List<LordFriend> requestList)
    {
        requestMemberList.Clear();
        if (requestList != null)
        {
            requestMemberList.AddRange(requestList);
        }
    }

    /// <summary>
    /// The lords the master may invite; those invited already are left out.
    /// </summary>
    public void UpdateRecommendMember(List<LordFriend> memberList)
    {
        recommendMemberList.Clear();
        if (memberList != null)
        {
            foreach (LordFriend member in memberList)
            {
                if (member != null && invitedMemberIdxList.Contains(member.friend_idx) == false)
                    recommendMemberList.Add(member);
            }
        }
    }

    /// <summary>
    /// The master invited a lord: it is kept as invited and leaves the list of lords to invite,
    /// which is shown again.
    /// </summary>
    public void SetGuildMasterInvitedMember(long invitedLordIdx)
    {
        if (invitedMemberIdxList.Contains(invitedLordIdx) == false)
        {
            invitedMemberIdxList.Add(invitedLordIdx);
        }
        recommendMemberList.RemoveAll(member => member != null && member.friend_idx == invitedLordIdx);
        EventGenerator.instance.UpdateInviteMemberList();
    }

    /// <summary>
    /// Raises the guild button's new mark for the player's standing: without a guild, whether a
    /// guild invites the player; a master, the join requests; a member (and a master), the
    /// previous day's attendance reward while today's has not been taken (asked for from the
    /// server, whose reply raises the mark).
    /// </summary>
    public void UpdateGuildNewInfo()
    {
        switch (guildUserType)
        {
            case GuildUserType.NoMember:
                EventGenerator.instance.UpdateRequstInviteNewMark(invitedGuildList.Count > 0);
                return;
            case GuildUserType.Master:
                EventGenerator.instance.UpdateGuildNewMark(requestMemberList);
                break;
        }

        if (isGetTodayAttendance == false)
        {
            NetworkManager.instance.SendGetPreviousDayAttendanceCount(1);
        }
        else
        {
            EventGenerator.instance.UpdateGuildAttendanceNewMark(0);
        }
    }
    #endregion

    #region Attendance
    /// <summary>
    /// Forgets the attendance of an earlier session or guild.
    /// </summary>
    public void InitGuildAttInfo()
    {
        isAttendanceOnLobby = false;
        isGetTodayAttendance = false;
        guildAttendanceRewardCount = 0;
        isReceivedAttendanceReward = false;
    }

    public void SetAttendanceOnLobby(bool isOn)
    {
        isAttendanceOnLobby = isOn;
    }

    public void SetGetTodayAttendance(bool isGet)
    {
        isGetTodayAttendance = isGet;
    }

    /// <summary>
    /// The previous day's attendance (its reward count) and whether its reward was received.
    /// </summary>
    public void SetGuildRewardAttendanceOnLobby(int rewardCount, bool isReceived)
    {
        guildAttendanceRewardCount = rewardCount;
        isReceivedAttendanceReward = isReceived;
    }

    /// <summary>
    /// Drops the attendance new mark (its reward count goes to 0 and the mark is told so).
    /// </summary>
    public void RemoveAttendanceNewMarkEvent()
    {
        guildAttendanceRewardCount = 0;
        EventGenerator.instance.UpdateGuildAttendanceNewMark(0);
    }
    #endregion
}
