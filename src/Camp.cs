using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One side of the battle (the user's heroes, the opponents, the system's objects, the map
/// objects) and its turn order: its members in the order they act, the member whose turn it is
/// (currentMemberIndex) and the last one removed. campType is who the camp is; turnType whose
/// turn it plays (the user's camp plays the Player turn). Enumerating a camp gives its members.
/// </summary>
public class Camp : IEnumerable<Character>
{
    public delegate void OnMemberHandler(Camp camp, Character member);

    /// <summary>
    /// Raised when a member's turn starts (or resumes).
    /// </summary>
    public event OnMemberHandler OnStartMemberTurnEvent;
    /// <summary>
    /// Raised when a member leaves the camp.
    /// </summary>
    public event OnMemberHandler OnRemoveMemberEvent;

    public GameCampType campType;
    public GameCampType turnType;
    public Camp opponentCamp;

    public int currentMemberIndex;
    /// <summary>
    /// Index the member last removed had; -1 when none was removed.
    /// </summary>
    public int lastRemovedMemberIndex = -1;
    /// <summary>
    /// How many members the camp had when the battle started.
    /// </summary>
    public int startMemberCount;
    /// <summary>
    /// Set while it is this camp's turn.
    /// </summary>
    public bool isInTurn;

    private readonly List<Character> members = new List<Character>();

    public Camp(GameCampType campType, GameCampType turnType)
    {
        this.campType = campType;
        this.turnType = turnType;
    }

    public int Count
    {
        get { return members.Count; }
    }

    /// <summary>
    /// The member whose turn it is; null when the index is outside the camp.
    /// </summary>
    public Character currentMember
    {
        get
        {
            if (currentMemberIndex < 0 || currentMemberIndex >= members.Count)
                return null;
            return members[currentMemberIndex];
        }
    }

    /// <summary>
    /// member joins the camp at the end of its turn order.
    /// </summary>
    public void Add(Character member)
    {
        if (member == null || members.Contains(member))
            return;

        members.Add(member);
        member.camp = this;
    }

    /// <summary>
    /// member leaves the camp. Its index becomes lastRemovedMemberIndex; a member before the current
    /// one moves the current index back so the same member keeps the turn.
    /// </summary>
    public bool Remove(Character member)
    {
        int index = members.IndexOf(member);
        if (index < 0)
            return false;

        members.RemoveAt(index);
        lastRemovedMemberIndex = index;
        if (index < currentMemberIndex)
            currentMemberIndex--;
        if (ReferenceEquals(member.camp, this))
            member.camp = null;

        if (OnRemoveMemberEvent != null)
            OnRemoveMemberEvent(this, member);
        return true;
    }

    public void SetStartMemberCount(int count)
    {
        startMemberCount = count;
    }

    /// <summary>
    /// A restored game goes on: the members still on the stage take up their saved state.
    /// </summary>
    public void ResumeGame()
    {
        foreach (Character member in members.ToArray())
        {
            if (member == null || member.DropOut)
                continue;
            member.ResumeGame();
        }
    }

    /// <summary>
    /// The saved turn goes on with the current member (the next one still on the stage when it has
    /// left): in the user's camp it waits for the player's command unless auto play is on; otherwise
    /// it is idle until the battle (or its AI) moves it. OnStartMemberTurnEvent tells the battle.
    /// </summary>
    public void ResumeTurn()
    {
        isInTurn = true;

        Character member = FindMemberOnStage(currentMemberIndex);
        if (member == null)
            return;

        currentMemberIndex = members.IndexOf(member);
        if (campType == GameCampType.User && !GameConfig.instance.isAutoPlay)
            member.states.SetState<HandleInputState>();
        else
            member.states.SetState<IdleState>();

        if (OnStartMemberTurnEvent != null)
            OnStartMemberTurnEvent(this, member);
    }

    /// <summary>
    /// Marks which members could join the caster's attack on target: every other member still
    /// standing shows the cooperation icon while there is a target; with none, no one does.
    /// </summary>
    public void ShowCoopIconInCamp(Character caster, Character target)
    {
        foreach (Character member in members)
        {
            if (member == null || member.assets.hud == null)
                continue;

            bool isCoop = target != null && !ReferenceEquals(member, caster) && !member.DropOut && !member.stats.IsDead();
            member.assets.hud.ShowCoopIcon(isCoop);
        }
    }

    public void RemoveEvent()
    {
        OnStartMemberTurnEvent = null;
        OnRemoveMemberEvent = null;
    }

    public IEnumerator<Character> GetEnumerator()
    {
        return members.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// The first member from index on (wrapping round) that is still on the stage.
    /// </summary>
    private Character FindMemberOnStage(int index)
    {
        int count = members.Count;
        if (count == 0)
            return null;

        if (index < 0 || index >= count)
            index = 0;

        for (int i = 0; i < count; i++)
        {
            Character member = members[(index + i) % count];
            if (member != null && !member.DropOut && !member.stats.IsDead())
                return member;
        }
        return null;
    }
}
