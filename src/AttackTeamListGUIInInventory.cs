using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team being edited in a team inventory window: a copy of the team manager's slots
/// (TeamManager.members, every team row by row) that the player changes and then saves or drops.
/// Heroes go in and out from the inventory (SelectMemberAtInventory) or by touching their slot;
/// members stay packed at the front of the team. A team manager that keeps several teams (the
/// attack teams) shows a tab per team, and the team shown is the one the save makes the team in
/// use. Save sends the team by its kind: the attack teams (SET_ATTACK_TEAM), the PVP attack
/// (REQ_REGISTER_PVP) and defence (SET_DEFENSE_TEAM_PVP) teams, or keeps the dimension team on the
/// device; the arena and world boss lists add their kinds.
/// Events: OnUpdateAttackTeamEvent when the members changed (true: another team is shown, the
/// window sorts again), OnReturnAttackTeamEvent when the edits were dropped, and
/// OnCloseAttackTeamInventoryEvent when a save is done (true: asked for on leaving the window, which
/// then leaves).
/// </summary>
public class AttackTeamListGUIInInventory : MonoBehaviour
{
    public delegate void OnUpdateAttackTeamHandler(bool changeIndex);
    public delegate void OnReturnAttackTeamHandler();
    public delegate void OnCloseAttackTeamInventoryHandler(bool isQuit);

    public event OnUpdateAttackTeamHandler OnUpdateAttackTeamEvent;
    public event OnReturnAttackTeamHandler OnReturnAttackTeamEvent;
    public event OnCloseAttackTeamInventoryHandler OnCloseAttackTeamInventoryEvent;

    [SerializeField]
    protected UILabel uiTeamNameLabel;
    [SerializeField]
    protected UILabel uiCombatPowerLabel;
    [SerializeField]
    protected UILabel uiMemberCountLabel;
    /// <summary>
    /// One button per team slot: it shows the member, and a touch takes the member out.
    /// </summary>
    [SerializeField]
    protected UIButton[] uiMemberSlots;
    /// <summary>
    /// One tab per team of a manager that keeps several.
    /// </summary>
    [SerializeField]
    protected UIButton[] uiTeamTabs;
    [SerializeField]
    protected UIButton uiSaveButton;
    [SerializeField]
    protected UIButton uiResetButton;
    /// <summary>
    /// Which members of the team shown have a partner in it, with each one's partners on a touch.
    /// </summary>
    [SerializeField]
    protected InventoryAttackTeamFriendlyInfoUI uiFriendlyInfo;

    protected TeamManager teamManager;
    protected InventoryKind inventoryKind;

    /// <summary>
    /// The edited slots of every team, laid out as TeamManager.members.
    /// </summary>
    protected long[] editMembers = new long[0];
    protected int editTeamIndex;

    /// <summary>
    /// True from sending a save until its reply; saveIsQuit is what the save was asked for.
    /// </summary>
    protected bool isSaving;
    private bool saveIsQuit;
    /// <summary>
    /// The team in use when the save was sent.
    /// </summary>
    private int teamIndexBeforeSave;

    protected virtual void Awake()
    {
        uiSaveButton.titleText = StringTableManager.GetString(UIText.TeamSave);
        uiResetButton.titleText = StringTableManager.GetString(UIText.TeamReset);

        for (int i = 0; i < uiMemberSlots.Length; i++)
            UIEventListener.Get(uiMemberSlots[i].gameObject).onClick += OnMemberSlot;
        for (int i = 0; i < uiTeamTabs.Length; i++)
            UIEventListener.Get(uiTeamTabs[i].gameObject).onClick += OnTeamTab;
        UIEventListener.Get(uiSaveButton.gameObject).onClick += OnSaveButton;
        UIEventListener.Get(uiResetButton.gameObject).onClick += OnResetButton;

        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnUpdateAttackTeam += OnAttackTeamSaved;
            EventGenerator.instance.OnPVPNetworkEvent += OnPVPNetworkEvent;
        }
    }

    protected virtual void OnDestroy()
    {
        if (uiMemberSlots != null)
        {
            for (int i = 0; i < uiMemberSlots.Length; i++)
            {
                if (uiMemberSlots[i] != null)
                    UIEventListener.Get(uiMemberSlots[i].gameObject).onClick -= OnMemberSlot;
            }
        }
        if (uiTeamTabs != null)
        {
            for (int i = 0; i < uiTeamTabs.Length; i++)
            {
                if (uiTeamTabs[i] != null)
                    UIEventListener.Get(uiTeamTabs[i].gameObject).onClick -= OnTeamTab;
            }
        }
        if (uiSaveButton != null)
            UIEventListener.Get(uiSaveButton.gameObject).onClick -= OnSaveButton;
        if (uiResetButton != null)
            UIEventListener.Get(uiResetButton.gameObject).onClick -= OnResetButton;

        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnUpdateAttackTeam -= OnAttackTeamSaved;
            EventGenerator.instance.OnPVPNetworkEvent -= OnPVPNetworkEvent;
        }
    }

    #region Team
    /// <summary>
    /// The team manager and the kind of team the window edits; UpdateInit then reads the team.
    /// </summary>
    public void Init(TeamManager manager, InventoryKind kind)
    {
        teamManager = manager;
        inventoryKind = kind;
        isSaving = false;
    }

    /// <summary>
    /// Starts editing afresh from the manager's teams, on the team in use.
    /// </summary>
    public void UpdateInit()
    {
        if (teamManager == null)
            return;

        editMembers = (long[])teamManager.members.Clone();
        editTeamIndex = teamManager.currentTeamIndex;
        Refresh();
    }

    /// <summary>
    /// Pair teams (the arena's) hold each hero with its partner: slot 2n is the pair's first hero,
    /// slot 2n + 1 its partner (ArenaTeamListManager).
    /// </summary>
    protected virtual bool isPairTeam
    {
        get { return false; }
    }

    protected int teamSize
    {
        get { return teamManager != null ? teamManager.maxTeamMemberCount : 0; }
    }

    private int SlotAt(int pos)
    {
        return editTeamIndex * teamSize + pos;
    }

    /// <summary>
    /// The hero in a slot of the team shown; -1 for an empty slot or one outside the team.
    /// </summary>
    public long GetMemberID(int index)
    {
        if (teamManager == null || index < 0 || index >= teamSize || SlotAt(index) >= editMembers.Length)
            return Global.INVALID_VALUE;
        return editMembers[SlotAt(index)];
    }

    /// <summary>
    /// The slot of a hero in the team shown; -1 when it is not in it.
    /// </summary>
    public int GetMemberIndex(long instanceID)
    {
        if (Global.IsInvalidValue(instanceID))
            return Global.INVALID_VALUE;

        for (int pos = 0; pos < teamSize; pos++)
        {
            if (GetMemberID(pos) == instanceID)
                return pos;
        }
        return Global.INVALID_VALUE;
    }

    /// <summary>
    /// How many heroes the team shown holds.
    /// </summary>
    public int GetCountSetMember()
    {
        int count = 0;
        for (int pos = 0; pos < teamSize; pos++)
        {
            if (Global.IsValidValue(GetMemberID(pos)))
                count++;
        }
        return count;
    }

    private void SetMemberID(int pos, long instanceID)
    {
        if (pos >= 0 && pos < teamSize && SlotAt(pos) < editMembers.Length)
            editMembers[SlotAt(pos)] = instanceID;
    }

    /// <summary>
    /// True while the edits match the manager's teams (and, for several teams, the team shown is
    /// the one in use).
    /// </summary>
    public bool IsSameAttackTeam()
    {
        if (teamManager == null)
            return true;

        long[] saved = teamManager.members;
        if (saved.Length != editMembers.Length)
            return false;

        for (int i = 0; i < saved.Length; i++)
        {
            if (saved[i] != editMembers[i])
                return false;
        }

        return teamManager.teamCount <= 1 || editTeamIndex == teamManager.currentTeamIndex;
    }

    /// <summary>
    /// An edited team may be saved when it holds at least one hero; an unchanged team always
    /// passes. showMessage tells the player why not.
    /// </summary>
    public bool CheckValidityOfModifiedAttackTeam(bool showMessage = true)
    {
        if (IsSameAttackTeam())
            return true;

        if (GetCountSetMember() > 0)
            return true;

        if (showMessage)
            AlarmManager.instance.AlarmClientMessage(ClientMessage.AttackTeamEmpty);
        return false;
    }

    /// <summary>
    /// A touch on a hero in the inventory: a member (or a member's pair) leaves the team, any other
    /// hero joins at the first free slot, unless the team is full, holds a hero of its kind
    /// already, or the hero cannot fight now (a dimension team's fallen hero).
    /// </summary>
    public void SelectMemberAtInventory(InventoryCreatureData data)
    {
        if (data == null || teamManager == null || isSaving)
            return;

        if (isPairTeam)
            SelectPairAtInventory(data);
        else
            SelectSingleAtInventory(data);

        Refresh();
    }

    private void SelectSingleAtInventory(InventoryCreatureData data)
    {
        int pos = GetMemberIndex(data.instanceId);
        if (Global.IsValidValue(pos))
        {
            RemoveMembersAt(pos, 1);
            return;
        }

        if (CanJoin(data) == false)
            return;

        if (GetCountSetMember() >= teamManager.maxSelectMemeberCount)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.AttackTeamFull);
            return;
        }

        int freePos = FindFreeSlot(1);
        if (Global.IsValidValue(freePos))
            SetMemberID(freePos, data.instanceId);
    }

    private void SelectPairAtInventory(InventoryCreatureData data)
    {
        int pos = GetMemberIndex(data.instanceId);
        if (Global.IsValidValue(pos))
        {
            RemoveMembersAt(pos - pos % 2, 2);
            return;
        }

        InventoryCreatureData partner = InventoryCreatureManager.instance.GetItemAsSameCreature(ArenaTeamListManager.GetPair(data.dataId));
        if (partner == null)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.ArenaPairNotOwned);
            return;
        }

        int partnerPos = GetMemberIndex(partner.instanceId);
        if (Global.IsValidValue(partnerPos))
        {
            RemoveMembersAt(partnerPos - partnerPos % 2, 2);
            return;
        }

        if (CanJoin(data) == false || CanJoin(partner) == false)
            return;

        if (GetCountSetMember() + 2 > teamManager.maxSelectMemeberCount)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.AttackTeamFull);
            return;
        }

        int freePos = FindFreeSlot(2);
        if (Global.IsInvalidValue(freePos))
            return;

        bool dataIsFirst = ArenaTeamListManager.IsFirstMember(data.dataId);
        SetMemberID(freePos, dataIsFirst ? data.instanceId : partner.instanceId);
        SetMemberID(freePos + 1, dataIsFirst ? partner.instanceId : data.instanceId);
    }

    private bool CanJoin(InventoryCreatureData data)
    {
        if (inventoryKind == InventoryKind.Dimension && data.dimensionHp == 0)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.TeamMemberUnavailable);
            return false;
        }

        for (int pos = 0; pos < teamSize; pos++)
        {
            InventoryCreatureData member = InventoryCreatureManager.instance.GetItem(GetMemberID(pos));
            if (member != null && member.instanceId != data.instanceId && GameRule.IsSameCreature(member.dataId, data.dataId))
            {
                AlarmManager.instance.AlarmClientMessage(ClientMessage.AttackTeamSameKind);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The first empty slot (a pair's first slot when step is 2); -1 when the team is full.
    /// </summary>
    private int FindFreeSlot(int step)
    {
        for (int pos = 0; pos + step - 1 < teamSize; pos += step)
        {
            if (Global.IsInvalidValue(GetMemberID(pos)))
                return pos;
        }
        return Global.INVALID_VALUE;
    }

    /// <summary>
    /// Empties count slots from pos; the members behind move up.
    /// </summary>
    protected void RemoveMembersAt(int pos, int count)
    {
        List<long> members = new List<long>();
        for (int i = 0; i < teamSize; i++)
        {
            if (i >= pos && i < pos + count)
                continue;
            members.Add(GetMemberID(i));
        }

        // Only the empty slots that were taken out are dropped: a pair team keeps its pairs whole.
        List<long> packed = new List<long>();
        int unit = isPairTeam ? 2 : 1;
        for (int i = 0; i < members.Count; i += unit)
        {
            bool empty = true;
            for (int j = i; j < i + unit && j < members.Count; j++)
                empty &= Global.IsInvalidValue(members[j]);
            if (empty)
                continue;
            for (int j = i; j < i + unit && j < members.Count; j++)
                packed.Add(members[j]);
        }

        for (int i = 0; i < teamSize; i++)
            SetMemberID(i, i < packed.Count ? packed[i] : Global.INVALID_VALUE);
    }

    /// <summary>
    /// Back from a hero's screen: heroes no longer held leave the team (with their pair). index is
    /// the one slot to check, -1 every slot.
    /// </summary>
    public void UpdateEdittingMembers(int index = -1)
    {
        if (teamManager == null)
            return;

        for (int pos = teamSize - 1; pos >= 0; pos--)
        {
            if (index >= 0 && pos != index)
                continue;

            long instanceID = GetMemberID(pos);
            if (Global.IsInvalidValue(instanceID) || InventoryCreatureManager.instance.GetItem(instanceID) != null)
                continue;

            if (isPairTeam)
                RemoveMembersAt(pos - pos % 2, 2);
            else
                RemoveMembersAt(pos, 1);
        }
        Refresh();
    }
    #endregion

    #region Save
    /// <summary>
    /// Asks whether to save the changed team before leaving: OK saves it, Cancel drops the edits;
    /// either way OnCloseAttackTeamInventoryEvent(true) follows (after the save's reply), and the
    /// window leaves.
    /// </summary>
    public void RequestSaveOrNot()
    {
        if (isSaving)
            return;

        AlarmManager.instance.AlarmClientMessage(ClientMessage.ConfirmAttackTeamSave, OnSaveOrNotResult);
    }

    private void OnSaveOrNotResult(MessageBoxResult result)
    {
        if (result.resultType == MessageBoxResultType.OK)
        {
            Save(true);
            return;
        }

        UpdateInit();
        if (OnReturnAttackTeamEvent != null)
            OnReturnAttackTeamEvent();
        if (OnCloseAttackTeamInventoryEvent != null)
            OnCloseAttackTeamInventoryEvent(true);
    }

    protected void Save(bool isQuit)
    {
        if (isSaving || teamManager == null)
            return;

        saveIsQuit = isQuit;
        teamIndexBeforeSave = teamManager.currentTeamIndex;
        isSaving = true;
        Refresh();
        if (SendSaveRequest() == false)
        {
            isSaving = false;
            Refresh();
        }
    }

    /// <summary>
    /// Sends the edited team for the kind; false when it could not be sent. A team kept on the
    /// device is saved at once (CompleteSave).
    /// </summary>
    protected virtual bool SendSaveRequest()
    {
        switch (inventoryKind)
        {
            case InventoryKind.AttackTeam:
                return NetworkManager.instance.SendSaveAttackTeam(editTeamIndex, (long[])editMembers.Clone());
            case InventoryKind.PVPTeam:
                return NetworkManager.instance.SendReqRegisterPVP((long[])editMembers.Clone(), GetTeamCombatPower());
            case InventoryKind.PVPDefenseTeam:
                return NetworkManager.instance.SendReqRegisterPVPDefense((long[])editMembers.Clone());
            case InventoryKind.Dimension:
                teamManager.SetMembers(editMembers);
                DimensionBreakManager.instance.SaveMyDimensionTeam();
                CompleteSave();
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The manager holds the saved team now: editing goes on from it.
    /// </summary>
    protected void CompleteSave()
    {
        if (isSaving == false)
            return;

        isSaving = false;
        UpdateInit();
        if (OnCloseAttackTeamInventoryEvent != null)
            OnCloseAttackTeamInventoryEvent(saveIsQuit);
    }

    protected void FailSave()
    {
        if (isSaving == false)
            return;

        isSaving = false;
        Refresh();
    }

    private void OnAttackTeamSaved()
    {
        if (isSaving == false || inventoryKind != InventoryKind.AttackTeam)
            return;

        bool indexChanged = teamManager.currentTeamIndex != teamIndexBeforeSave;
        CompleteSave();
        if (indexChanged)
            EventGenerator.instance.UpdateAttackTeamSave(AttackTeamSaveKind.AttackTeamIndexChange);
    }

    private void OnPVPNetworkEvent(PVPNetworkEventType eventType, ErrorCodes errorCode)
    {
        if (isSaving == false)
            return;

        if (inventoryKind == InventoryKind.PVPTeam)
        {
            if (eventType == PVPNetworkEventType.RegisterPVPTeamSucceeded)
                CompleteSave();
            else if (eventType == PVPNetworkEventType.RegisterPVPTeamFailed)
                FailSave();
        }
        else if (inventoryKind == InventoryKind.PVPDefenseTeam)
        {
            if (eventType == PVPNetworkEventType.RegisterPVPDefenseTeamSucceeded)
                CompleteSave();
            else if (eventType == PVPNetworkEventType.RegisterPVPDefenseTeamFailed)
                FailSave();
        }
    }
    #endregion

    #region Display
    public int GetTeamCombatPower()
    {
        int total = 0;
        for (int pos = 0; pos < teamSize; pos++)
        {
            InventoryCreatureData member = InventoryCreatureManager.instance.GetItem(GetMemberID(pos));
            if (member != null)
                total += GameRule.GetCombatPower(member, false);
        }
        return total;
    }

    protected virtual void Refresh()
    {
        int size = teamSize;
        for (int i = 0; i < uiMemberSlots.Length; i++)
        {
            bool hasSlot = i < size;
            uiMemberSlots[i].gameObject.SetActive(hasSlot);
            if (hasSlot == false)
                continue;

            InventoryCreatureData member = InventoryCreatureManager.instance.GetItem(GetMemberID(i));
            uiMemberSlots[i].titleText = member != null
                ? string.Format(StringTableManager.GetString(UIText.HeroNameLevel), member.name, member.level)
                : StringTableManager.GetString(UIText.TeamSlotEmpty);
        }

        int teamCount = teamManager != null ? teamManager.teamCount : 0;
        for (int i = 0; i < uiTeamTabs.Length; i++)
        {
            bool hasTab = teamCount > 1 && i < teamCount;
            uiTeamTabs[i].gameObject.SetActive(hasTab);
            if (hasTab == false)
                continue;

            uiTeamTabs[i].titleText = GetTeamName(i);
            // The tab of the team shown takes no touch.
            uiTeamTabs[i].isEnabled = i != editTeamIndex;
        }

        if (uiFriendlyInfo != null)
            uiFriendlyInfo.UpdateTeamMembersFriendly(editMembers, SlotAt(0), Mathf.Min(size, 5));

        uiTeamNameLabel.gameObject.SetActive(teamCount > 1);
        uiTeamNameLabel.text = GetTeamName(editTeamIndex);
        uiCombatPowerLabel.text = string.Format(StringTableManager.GetString(UIText.HeroCombatPower), GetTeamCombatPower());
        uiMemberCountLabel.text = string.Format(StringTableManager.GetString(UIText.TeamMemberCount), GetCountSetMember(), teamManager != null ? teamManager.maxSelectMemeberCount : 0);

        bool same = IsSameAttackTeam();
        uiSaveButton.isEnabled = same == false && isSaving == false;
        uiResetButton.isEnabled = same == false && isSaving == false;
    }

    /// <summary>
    /// The attack team's own name when it has one, else its number.
    /// </summary>
    private string GetTeamName(int teamIndex)
    {
        AttackTeamManager attackTeams = teamManager as AttackTeamManager;
        if (attackTeams != null && teamIndex >= 0 && teamIndex < attackTeams.teamNames.Length)
        {
            string name = attackTeams.teamNames[teamIndex];
            if (string.IsNullOrEmpty(name) == false && name != AttackTeamManager.NoTeamName)
                return name;
        }
        return string.Format(StringTableManager.GetString(UIText.TeamNumber), teamIndex + 1);
    }

    /// <summary>
    /// The save button is what the team tutorial points at.
    /// </summary>
    public GameObject GetTutorialRegisterObject(TutorialUIBtnPhase uiType)
    {
        switch (uiType)
        {
            case TutorialUIBtnPhase.ConfirmAttackTeamSet:
                return uiSaveButton.gameObject;
            default:
                return null;
        }
    }
    #endregion

    #region UI events
    private void OnMemberSlot(GameObject go)
    {
        int pos = System.Array.FindIndex(uiMemberSlots, slot => slot != null && slot.gameObject == go);
        if (pos < 0 || isSaving || Global.IsInvalidValue(GetMemberID(pos)))
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        if (isPairTeam)
            RemoveMembersAt(pos - pos % 2, 2);
        else
            RemoveMembersAt(pos, 1);
        Refresh();

        if (OnUpdateAttackTeamEvent != null)
            OnUpdateAttackTeamEvent(false);
    }

    private void OnTeamTab(GameObject go)
    {
        int teamIndex = System.Array.FindIndex(uiTeamTabs, tab => tab != null && tab.gameObject == go);
        if (teamIndex < 0 || teamManager == null || teamIndex >= teamManager.teamCount || teamIndex == editTeamIndex || isSaving)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        editTeamIndex = teamIndex;
        Refresh();

        if (OnUpdateAttackTeamEvent != null)
            OnUpdateAttackTeamEvent(true);
    }

    private void OnSaveButton(GameObject go)
    {
        if (isSaving || IsSameAttackTeam())
            return;

        if (CheckValidityOfModifiedAttackTeam(true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        Save(false);
    }

    private void OnResetButton(GameObject go)
    {
        if (isSaving || IsSameAttackTeam())
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        UpdateInit();
        if (OnReturnAttackTeamEvent != null)
            OnReturnAttackTeamEvent();
    }
    #endregion
}
