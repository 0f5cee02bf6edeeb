using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team part of a dungeon's details: the team that will play (by default the attack team in
/// use), its name, its members' portraits and its combat power against the dungeon's recommended
/// one. With the attack team the arrows switch to the previous or next team (saved on the server,
/// SendSaveAttackTeam) and the team button opens the attack team window, which comes back to the
/// dungeon's details (AttackTeamTransferMenuType.AttackTeamToDungeonDetail).
/// </summary>
public class DungeonDetailInfoAttackTeamGUI : MonoBehaviour
{
    [SerializeField]
    private UILabel uiTeamName;
    [SerializeField]
    private UILabel uiTeamPowerTitle;
    [SerializeField]
    private UILabel uiTeamPower;
    [SerializeField]
    private UILabel uiRecommendPowerTitle;
    [SerializeField]
    private UILabel uiRecommendPower;
    /// <summary>
    /// Where each member's portrait is placed, in team slot order.
    /// </summary>
    [SerializeField]
    private GameObject[] uiMemberSlots;
    [SerializeField]
    private GameObject[] uiEmptyMarks;
    [SerializeField]
    private UIButton uiTeamChangeButton;
    [SerializeField]
    private UIButton uiPrevTeamButton;
    [SerializeField]
    private UIButton uiNextTeamButton;

    private TeamManager team;
    private bool canChangeTeam = true;
    private int recommendedPower = -1;

    /// <summary>
    /// True from the team button until the attack team window comes back.
    /// </summary>
    private bool isWaitingTeamBack;

    /// <summary>
    /// The team index shown last, to tell a change of the team in use from another team update.
    /// </summary>
    private int shownTeamIndex = -1;

    private readonly List<PortraitIconAsPlayer> memberIcons = new List<PortraitIconAsPlayer>();

    public TeamManager currentTeam
    {
        get { return team != null ? team : AttackTeamManager.instance; }
    }

    private bool isAttackTeam
    {
        get { return currentTeam == AttackTeamManager.instance; }
    }

    private void Awake()
    {
        if (uiTeamPowerTitle != null)
            uiTeamPowerTitle.text = StringTableManager.GetString(UIText.DungeonDetailAttackTeam);
        if (uiRecommendPowerTitle != null)
            uiRecommendPowerTitle.text = StringTableManager.GetString(UIText.DungeonDetailRecommend);

        if (uiTeamChangeButton != null)
        {
            uiTeamChangeButton.titleText = StringTableManager.GetString(MenuType.InventoryAttackTeam);
            UIEventListener.Get(uiTeamChangeButton.gameObject).onClick += OnTeamChangeButtonPressed;
        }
        if (uiPrevTeamButton != null)
            UIEventListener.Get(uiPrevTeamButton.gameObject).onClick += OnPrevTeamButtonPressed;
        if (uiNextTeamButton != null)
            UIEventListener.Get(uiNextTeamButton.gameObject).onClick += OnNextTeamButtonPressed;

        // Kept while the details are closed: the attack team window comes back through it.
        EventGenerator.instance.OnAttackTeamBackEvent += OnAttackTeamBack;
    }

    private void OnEnable()
    {
        EventGenerator.instance.OnUpdateAttackTeam += OnUpdateAttackTeam;
    }

    private void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateAttackTeam -= OnUpdateAttackTeam;
    }

    private void OnDestroy()
    {
        if (uiTeamChangeButton != null)
            UIEventListener.Get(uiTeamChangeButton.gameObject).onClick -= OnTeamChangeButtonPressed;
        if (uiPrevTeamButton != null)
            UIEventListener.Get(uiPrevTeamButton.gameObject).onClick -= OnPrevTeamButtonPressed;
        if (uiNextTeamButton != null)
            UIEventListener.Get(uiNextTeamButton.gameObject).onClick -= OnNextTeamButtonPressed;

        if (EventGenerator.instance != null)
            EventGenerator.instance.OnAttackTeamBackEvent -= OnAttackTeamBack;
    }

    /// <summary>
    /// Shows a team (null: the attack team) against a recommended combat power (-1: none);
    /// canChange offers the team button and arrows, for the attack team only.
    /// </summary>
    public void SetTeam(TeamManager teamManager, int recommendedCombatPower, bool canChange = true)
    {
        team = teamManager;
        recommendedPower = recommendedCombatPower;
        canChangeTeam = canChange && isAttackTeam;
        UpdateDisplay();
    }

    /// <summary>
    /// Shows the team as it stands now.
    /// </summary>
    public void UpdateDisplay()
    {
        TeamManager teamManager = currentTeam;
        shownTeamIndex = teamManager.currentTeamIndex;

        if (uiTeamName != null)
            uiTeamName.text = GetTeamName(teamManager);

        int teamPower = teamManager.GetTeamCP();
        if (uiTeamPower != null)
            uiTeamPower.text = string.Format(StringTableManager.GetString(UIText.StatInteger), teamPower);

        if (uiRecommendPower != null)
        {
            uiRecommendPower.gameObject.SetActive(recommendedPower >= 0);
            if (recommendedPower >= 0)
            {
                int levelCount;
                MissionLevel difficulty;
                GameRule.instance.GetMissionCombat(teamPower, recommendedPower, out levelCount, out difficulty);
                string color = difficulty == MissionLevel.Hard ? GameRule.LossColor : (difficulty == MissionLevel.Easy ? GameRule.GainColor : string.Empty);
                uiRecommendPower.text = color + string.Format(StringTableManager.GetString(UIText.StatInteger), recommendedPower);
            }
        }

        UpdateMembers(teamManager);

        bool showTeamButtons = canChangeTeam && teamManager.teamCount > 1;
        if (uiPrevTeamButton != null)
            uiPrevTeamButton.gameObject.SetActive(showTeamButtons);
        if (uiNextTeamButton != null)
            uiNextTeamButton.gameObject.SetActive(showTeamButtons);
        if (uiTeamChangeButton != null)
            uiTeamChangeButton.gameObject.SetActive(canChangeTeam);
    }

    /// <summary>
    /// The step "set the team to enter with" points at the team button.
    /// </summary>
    public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int dataID)
    {
        GameObject go = null;
        if (uiType == TutorialUIBtnPhase.SetEnterAttackTeamMember && uiTeamChangeButton != null)
            go = uiTeamChangeButton.gameObject;

        if (go != null && go.activeSelf)
            evnetbtn.SetEventGameObject(go, go.transform.parent);
    }

    private void UpdateMembers(TeamManager teamManager)
    {
        if (uiMemberSlots == null)
            return;

        for (int pos = 0; pos < uiMemberSlots.Length; ++pos)
        {
            InventoryCreatureData creature = pos < teamManager.maxTeamMemberCount ? teamManager.GetCreatureDataAt(pos) : null;
            PortraitIconAsPlayer icon = GetMemberIcon(pos);

            if (icon != null)
            {
                if (creature != null)
                {
                    icon.UpdateDisplay(creature);
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }

            if (uiEmptyMarks != null && pos < uiEmptyMarks.Length && uiEmptyMarks[pos] != null)
                uiEmptyMarks[pos].SetActive(creature == null);

            if (uiMemberSlots[pos] != null)
                uiMemberSlots[pos].SetActive(pos < teamManager.maxTeamMemberCount);
        }
    }

    /// <summary>
    /// The portrait of a slot, made from the shared widget prefab the first time.
    /// </summary>
    private PortraitIconAsPlayer GetMemberIcon(int pos)
    {
        while (memberIcons.Count <= pos)
            memberIcons.Add(null);

        if (memberIcons[pos] != null)
            return memberIcons[pos];

        if (uiMemberSlots[pos] == null)
            return null;

        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        if (widgetGUIPrefabs == null || widgetGUIPrefabs.playerIconPrefab == null)
            return null;

        PortraitIconAsPlayer icon = Instantiate(widgetGUIPrefabs.playerIconPrefab) as PortraitIconAsPlayer;
        if (icon == null)
            return null;

        UtilFunc.SetTransform(icon.gameObject, uiMemberSlots[pos].transform, widgetGUIPrefabs.playerIconPrefab.transform);
        icon.transform.localPosition = Vector3.zero;
        memberIcons[pos] = icon;
        return icon;
    }

    private static string GetTeamName(TeamManager teamManager)
    {
        int teamIndex = teamManager.currentTeamIndex;
        AttackTeamManager attackTeam = teamManager as AttackTeamManager;
        if (attackTeam != null && teamIndex < attackTeam.teamNames.Length)
        {
            string name = attackTeam.teamNames[teamIndex];
            if (string.IsNullOrEmpty(name) == false && name != AttackTeamManager.NoTeamName)
                return name;
        }
        return string.Format(StringTableManager.GetString(UIText.AttackTeamNumber), teamIndex + 1);
    }

    /// <summary>
    /// Makes another attack team the one in use; the server keeps it, and the team is shown again
    /// when it answers (OnUpdateAttackTeam).
    /// </summary>
    private void ChangeTeam(int step)
    {
        AttackTeamManager attackTeam = AttackTeamManager.instance;
        if (canChangeTeam == false || attackTeam.teamCount <= 1)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        int next = (attackTeam.currentTeamIndex + step + attackTeam.teamCount) % attackTeam.teamCount;
        NetworkManager.instance.SendSaveAttackTeam(next, attackTeam.members);
    }

    private void OnPrevTeamButtonPressed(GameObject go)
    {
        ChangeTeam(-1);
    }

    private void OnNextTeamButtonPressed(GameObject go)
    {
        ChangeTeam(1);
    }

    private void OnTeamChangeButtonPressed(GameObject go)
    {
        if (canChangeTeam == false)
            return;

        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.AttackTeamSet, true, false) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.AttackTeamSet));
            return;
        }

        SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);
        isWaitingTeamBack = true;

        GUIManager.instance.CloseWindow(WindowType.DungeonInfo);

        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryAttackTeam);
        InventoryAttackTeamGUI inventoryAttackTeamGUI = GUIManager.instance.GetWindow(WindowType.InventoryAttackTeam) as InventoryAttackTeamGUI;
        inventoryAttackTeamGUI.Init(InventoryKind.AttackTeam, AttackTeamManager.instance.maxSelectMemeberCount);
        inventoryAttackTeamGUI.SetBackMenu(AttackTeamTransferMenuType.AttackTeamToDungeonDetail);
        inventoryAttackTeamGUI.OpenInventory();
    }

    /// <summary>
    /// The attack team window was left: back to the details of the dungeon being looked at.
    /// </summary>
    private void OnAttackTeamBack(AttackTeamTransferMenuType type)
    {
        if (type != AttackTeamTransferMenuType.AttackTeamToDungeonDetail || isWaitingTeamBack == false)
            return;

        isWaitingTeamBack = false;
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(DungeonManager.instance.curDungeonId);
    }

    /// <summary>
    /// The teams changed: shown again, and a change of the team in use is told to the other parts
    /// of the details (AttackTeamSaveKind.AttackTeamIndexChange).
    /// </summary>
    private void OnUpdateAttackTeam()
    {
        int previousIndex = shownTeamIndex;
        UpdateDisplay();

        if (isAttackTeam && previousIndex != shownTeamIndex)
            EventGenerator.instance.UpdateAttackTeamSave(AttackTeamSaveKind.AttackTeamIndexChange);
    }
}
