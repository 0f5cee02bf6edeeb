using System;
using System.Collections.Generic;

/// <summary>
/// A set of hero teams: teamCount teams of maxTeamMemberCount slots, kept as one flat array of
/// hero instance ids row by row (team 2, slot 3 of 5-slot teams is members[13]); -1 is an empty
/// slot. playedTeamIndex is the team in use. The attack team, the PVP teams and the other team
/// kinds share it, so the team windows read any of them through one field.
/// </summary>
public class TeamManager
{
    /// <summary>
    /// How many teams are kept.
    /// </summary>
    public int teamCount = 1;
    /// <summary>
    /// Slots of one team.
    /// </summary>
    public int maxTeamMemberCount = 5;
    /// <summary>
    /// How many heroes the player may put in one team; a team holding that many is full.
    /// </summary>
    public int maxSelectMemeberCount = 5;
    /// <summary>
    /// The team in use (the server's active slot).
    /// </summary>
    public int playedTeamIndex = 0;

    /// <summary>
    /// Lord whose team the visit store holds (or, for a team that only ever holds a visited
    /// lord's, the lord it holds), -1 before any visit.
    /// </summary>
    public long visitUserId = -1;

    protected long[] myMembers = new long[0];
    protected long[] visitMembers = new long[0];

    public TeamManager()
    {
    }

    public TeamManager(int teamCount, int maxTeamMemberCount, int maxSelectMemeberCount)
    {
        this.teamCount = teamCount;
        this.maxTeamMemberCount = maxTeamMemberCount;
        this.maxSelectMemeberCount = maxSelectMemeberCount;
    }

    /// <summary>
    /// True for a team a visit shows (the attack teams): while the GUI visits another lord it
    /// answers with that lord's team, kept apart from the player's own.
    /// </summary>
    protected virtual bool isVisitable
    {
        get { return false; }
    }

    /// <summary>
    /// Every slot of every team, row by row; the visited lord's while visiting a visitable team.
    /// </summary>
    public long[] members
    {
        get
        {
            if (isVisitable && InventoryManagerBase.IsVisitMode())
            {
                visitMembers = Fit(visitMembers);
                return visitMembers;
            }

            myMembers = Fit(myMembers);
            return myMembers;
        }
    }

    /// <summary>
    /// The team in use, kept within the teams there are.
    /// </summary>
    public int currentTeamIndex
    {
        get { return Math.Max(0, Math.Min(playedTeamIndex, teamCount - 1)); }
    }

    /// <summary>
    /// The array sized to teamCount x maxTeamMemberCount, keeping the slots it already has and
    /// filling new ones with -1.
    /// </summary>
    private long[] Fit(long[] slots)
    {
        int size = Math.Max(0, teamCount) * Math.Max(0, maxTeamMemberCount);
        if (slots != null && slots.Length == size)
            return slots;

        long[] fitted = new long[size];
        for (int i = 0; i < size; i++)
            fitted[i] = (slots != null && i < slots.Length) ? slots[i] : Global.INVALID_VALUE;
        return fitted;
    }

    private int GetSlotIndex(int teamIndex, int pos)
    {
        if (teamIndex < 0 || teamIndex >= teamCount || pos < 0 || pos >= maxTeamMemberCount)
            return -1;
        return teamIndex * maxTeamMemberCount + pos;
    }

    /// <summary>
    /// The hero in a slot; -1 for an empty slot or one outside the teams.
    /// </summary>
    public long GetMember(int teamIndex, int pos)
    {
        int index = GetSlotIndex(teamIndex, pos);
        if (index < 0)
            return Global.INVALID_VALUE;
        return members[index];
    }

    /// <summary>
    /// Puts the hero in the slot (-1 empties it); a slot outside the teams is ignored.
    /// </summary>
    public void SetMember(int teamIndex, int pos, long instanceId)
    {
        int index = GetSlotIndex(teamIndex, pos);
        if (index < 0)
            return;
        members[index] = instanceId;
    }

    /// <summary>
    /// Takes the teams as the server sends them: one flat array, row by row. Slots the array does
    /// not reach are emptied; a null array empties every team.
    /// </summary>
    public void SetMembers(long[] instanceIds)
    {
        long[] slots = members;
        for (int i = 0; i < slots.Length; i++)
            slots[i] = (instanceIds != null && i < instanceIds.Length) ? instanceIds[i] : Global.INVALID_VALUE;
    }

    /// <summary>
    /// The slots of the team in use, empty ones as -1, in slot order (what the start requests
    /// send as attack_team).
    /// </summary>
    public List<long> GetCurrentTeamInstanceIdList()
    {
        List<long> list = new List<long>();
        int team = currentTeamIndex;
        for (int pos = 0; pos < maxTeamMemberCount; pos++)
            list.Add(GetMember(team, pos));
        return list;
    }

    /// <summary>
    /// The hero in a slot of the team in use; null when the slot is empty or the hero is not
    /// held.
    /// </summary>
    public InventoryCreatureData GetCreatureDataAt(int pos)
    {
        long instanceId = GetMember(currentTeamIndex, pos);
        if (instanceId == Global.INVALID_VALUE)
            return null;
        return FindCreature(instanceId);
    }

    /// <summary>
    /// The hero of an instance id as this team knows it: by default the inventory's (the player's,
    /// or the visited lord's while visiting).
    /// </summary>
    protected virtual InventoryCreatureData FindCreature(long instanceId)
    {
        return InventoryCreatureManager.instance.GetItem(instanceId);
    }

    /// <summary>
    /// Combat power of the team in use: the heroes' own added up; empty slots and heroes not held
    /// add nothing.
    /// </summary>
    public int GetTeamCP()
    {
        int total = 0;
        for (int pos = 0; pos < maxTeamMemberCount; pos++)
        {
            InventoryCreatureData creature = GetCreatureDataAt(pos);
            if (creature != null)
                total += GameRule.GetCombatPower(creature, false);
        }
        return total;
    }

    /// <summary>
    /// True when the team in use holds a hero of the same kind as creatureId, at whatever grade.
    /// </summary>
    public bool IsEquipCreature(int creatureId)
    {
        for (int pos = 0; pos < maxTeamMemberCount; pos++)
        {
            InventoryCreatureData creature = GetCreatureDataAt(pos);
            if (creature != null && GameRule.IsSameCreature(creature.dataId, creatureId))
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when the hero is in a slot of any team.
    /// </summary>
    protected bool IsMember(long instanceId)
    {
        if (instanceId == Global.INVALID_VALUE)
            return false;
        return Array.IndexOf(members, instanceId) >= 0;
    }

    /// <summary>
    /// A team that can go to battle: its first slot holds a hero, every filled slot holds a hero
    /// that is held, and no hero kind is in it twice.
    /// </summary>
    public bool isValidTeamComposition
    {
        get
        {
            if (GetCreatureDataAt(0) == null)
                return false;

            List<int> kinds = new List<int>();
            int team = currentTeamIndex;
            for (int pos = 0; pos < maxTeamMemberCount; pos++)
            {
                long instanceId = GetMember(team, pos);
                if (instanceId == Global.INVALID_VALUE)
                    continue;

                InventoryCreatureData creature = FindCreature(instanceId);
                if (creature == null)
                    return false;

                int numbering = GameRule.GetCreatureNumbering(creature.dataId).numbering;
                if (kinds.Contains(numbering))
                    return false;
                kinds.Add(numbering);
            }
            return true;
        }
    }

    /// <summary>
    /// Drops the team an earlier visit loaded, so a visit to userId starts with empty teams. A
    /// visitable team empties its visit store (the player's own stays); any other team, which
    /// holds only a visited lord's team, empties itself.
    /// </summary>
    public void ClearVisitCache(long userId)
    {
        long[] cleared = Fit(null);
        if (isVisitable)
            visitMembers = cleared;
        else
            myMembers = cleared;
        visitUserId = userId;
    }
}
