using System;
using System.Collections.Generic;

/// <summary>
/// The guide quest: the step the player is on (CurrentQuestSub) out of the guide quest table
/// (Tables/GuideQuestManager.json). The replies of the actions a step asks for call CheckQuestClear;
/// when the action is the step's, the step is cleared: the server is told (quest_state 1), the
/// step waits for its reward to be claimed (quest_state 2, from the guide quest window) and the
/// lobby's guide quest mark is raised.
/// </summary>
public class GuideQuestManager
{
    public static GuideQuestManager instance = new GuideQuestManager();

    /// <summary>
    /// The step states as the windows name them.
    /// </summary>
    public static class State
    {
        public const GuideQuestSubState Progress = GuideQuestSubState.READY;
    }

    /// <summary>
    /// clearType of a step cleared by clearing a dungeon (clearValue, or any dungeon).
    /// </summary>
    public const int ClearTypeDungeon = 13;

    /// <summary>
    /// quest_state sent with SendGuideQuestSubClear: the step was cleared, and its reward claimed.
    /// </summary>
    public const short QuestStateClear = 1;
    public const short QuestStateReward = 2;

    private GuideQuestSubData[] _data;

    /// <summary>
    /// The step the player is on; null before the server told it or after the last step.
    /// </summary>
    public GuideQuestSub CurrentQuestSub;

    /// <summary>
    /// Set when a step was cleared during a result that shows later (a direction playing); the
    /// guide quest window clears it once it has shown the step.
    /// </summary>
    public bool defferedResult;

    /// <summary>
    /// Whether a cleared step opens the guide quest window by itself in the main lobby; the window
    /// opened by hand turns it off until the next step.
    /// </summary>
    public bool isShowClearedQuestAutomatically = true;

    public GuideQuestSubData[] data
    {
        get
        {
            if (_data == null)
                _data = GameTable.Load<GuideQuestSubData>("GuideQuestManager");
            return _data;
        }
    }

    public GuideQuestSubData GetData(int questSubId)
    {
        return Array.Find(data, row => row.questSubId == questSubId);
    }

    /// <summary>
    /// Puts the player on the step, as the server tells it (the guide quest replies). A new step
    /// starts unchecked, raises the guide quest mark and ends the guide process of the step before.
    /// An invalid or unknown step means the guide quest is over.
    /// </summary>
    public void SetQuestSub(int questId, int questSubId, GuideQuestSubState state)
    {
        GuideQuestSubData row = Global.IsValidValue(questSubId) ? GetData(questSubId) : null;
        if (row == null)
        {
            CurrentQuestSub = null;
            GuideProcessManager.instance.EndGuideProcess();
            return;
        }

        if (CurrentQuestSub != null && CurrentQuestSub.questSubId == questSubId)
        {
            CurrentQuestSub.state = state;
            return;
        }

        GuideQuestSub sub = new GuideQuestSub();
        sub.questId = questId;
        sub.questSubId = questSubId;
        sub.questSubTable = row.table;
        sub.state = state;
        sub.IsChecked = false;
        CurrentQuestSub = sub;

        isShowClearedQuestAutomatically = true;
        GuideProcessManager.instance.EndGuideProcess();
        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewGuideQuest, true);
    }

    public void SetShowClearedQuestAutomatically(bool isShow)
    {
        isShowClearedQuestAutomatically = isShow;
    }

    #region CheckQuestClear

    /// <summary>
    /// An action with nothing more to check (enchant, mastery, friendship points, expedition,
    /// skill level up, potential change) was done.
    /// </summary>
    public void CheckQuestClear(GuideQuestSubClearType clearType, bool isDeferredResult = false)
    {
        TryClear((int)clearType, row => true, isDeferredResult);
    }

    /// <summary>
    /// A dungeon was cleared.
    /// </summary>
    public void CheckQuestClear(DungeonData dungeonData)
    {
        if (dungeonData == null)
            return;

        TryClear(ClearTypeDungeon, row => IsTarget(row, dungeonData.dgId), false);
    }

    /// <summary>
    /// An action on one target (the equipment diverted or transcended, the story read) was done.
    /// </summary>
    public void CheckQuestClear(GuideQuestSubClearType clearType, int targetId)
    {
        TryClear((int)clearType, row => IsTarget(row, targetId), false);
    }

    /// <summary>
    /// Equipment was disassembled: the step asks for at least clearCount pieces (one when 0).
    /// </summary>
    public void CheckQuestClear(GuideQuestSubClearType clearType, List<DisassemblyRewardResult> disassembles)
    {
        TryClear((int)clearType, row => disassembles != null && disassembles.Count >= Math.Max(1, row.clearCount), false);
    }

    /// <summary>
    /// Equipment was put on: a piece that ended up on a hero clears the step.
    /// </summary>
    public void CheckQuestClear(GuideQuestSubClearType clearType, List<EquipEquipmentInfo> equips, bool isDeferredResult)
    {
        TryClear((int)clearType, row => equips != null && equips.Exists(equip => Global.IsValidValue(equip.crs_idx)), isDeferredResult);
    }

    /// <summary>
    /// A hero changed (rebirth, experience, skill level up): the step's hero reached its grade
    /// (OwnCharacter) or one of its skills reached the level (CheckSkillLevel).
    /// </summary>
    public void CheckQuestClear(GuideQuestSubClearType clearType, CreatureInfo creature, bool isDeferredResult)
    {
        if (creature == null)
            return;

        int creatureId = DataFunc.ConvertHexU32(creature.crs_code);
        int[] skillLevels = { creature.skill_level_01, creature.skill_level_02, creature.skill_level_03, creature.skill_level_04 };
        TryClear((int)clearType, row => IsCreatureCleared(row, clearType, creatureId, creature.grade, skillLevels), isDeferredResult);
    }

    /// <summary>
    /// Checks the step against what the player has now (the heroes owned), and clears it and tells
    /// the server when it is met. Returns whether the step was cleared by this call.
    /// </summary>
    public bool ChecekQuestClearAndSend()
    {
        GuideQuestSubData row = GetCurrentReadyData();
        if (row == null)
            return false;

        GuideQuestSubClearType clearType = (GuideQuestSubClearType)row.table.clearType;
        if (clearType != GuideQuestSubClearType.OwnCharacter && clearType != GuideQuestSubClearType.CheckSkillLevel)
            return false;

        foreach (InventoryCreatureData creature in InventoryCreatureManager.instance.creatureItems)
        {
            if (IsCreatureCleared(row, clearType, creature.dataId, creature.grade, creature.skillLevels))
            {
                ClearCurrentQuestSub(false, false);
                return true;
            }
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Leads the player from the main lobby to the menu of the current step: the first valid of
    /// the step's move targets (a MenuType).
    /// </summary>
    public void MoveFromMainLobby()
    {
        GuideQuestSub sub = CurrentQuestSub;
        if (sub == null || sub.questSubTable == null)
            return;

        MenuType menuType = MenuType.None;
        foreach (int move in new int[] { sub.questSubTable.questMove01, sub.questSubTable.questMove02, sub.questSubTable.questMove03 })
        {
            if (Global.IsValidValue(move) && Enum.IsDefined(typeof(MenuType), move) && move != (int)MenuType.None)
            {
                menuType = (MenuType)move;
                break;
            }
        }

        WindowType windowType = GameRule.GetWindowTypeAsMenuType(menuType);
        if (windowType == WindowType.None)
            return;

        GuideProcessManager.instance.StartGuideProcess(sub.questSubId, menuType);
        GUIManager.instance.CloseWindow(WindowType.MainLobby);
        GUIManager.instance.OpenWindow(windowType);
    }

    private GuideQuestSubData GetCurrentReadyData()
    {
        GuideQuestSub sub = CurrentQuestSub;
        if (sub == null || sub.state != GuideQuestSubState.READY || sub.questSubTable == null)
            return null;

        GuideQuestSubData row = GetData(sub.questSubId);
        return row != null && row.table != null ? row : null;
    }

    private void TryClear(int clearType, Predicate<GuideQuestSubData> isCleared, bool isDeferredResult)
    {
        GuideQuestSubData row = GetCurrentReadyData();
        if (row == null || row.table.clearType != clearType)
            return;

        if (isCleared(row) == false)
            return;

        ClearCurrentQuestSub(isDeferredResult, true);
    }

    private static bool IsTarget(GuideQuestSubData row, int targetId)
    {
        return Global.IsInvalidValue(row.clearValue) || row.clearValue == targetId;
    }

    private static bool IsCreatureCleared(GuideQuestSubData row, GuideQuestSubClearType clearType, int creatureId, int grade, int[] skillLevels)
    {
        if (Global.IsValidValue(row.clearValue) && GameRule.IsSameCreature(creatureId, row.clearValue) == false)
            return false;

        if (clearType == GuideQuestSubClearType.OwnCharacter)
            return grade >= row.clearCount;

        if (clearType == GuideQuestSubClearType.CheckSkillLevel)
            return skillLevels != null && Array.Exists(skillLevels, level => level >= row.clearCount);

        return false;
    }

    /// <summary>
    /// The current step is done: it waits for its reward, the server is told, the guide process
    /// leading to it ends and the guide quest mark is raised. A deferred result is left for the
    /// guide quest window to show; otherwise the window opens by itself in the main lobby when
    /// automatic showing is on.
    /// </summary>
    private void ClearCurrentQuestSub(bool isDeferredResult, bool isShowWindow)
    {
        GuideQuestSub sub = CurrentQuestSub;
        sub.state = GuideQuestSubState.CLEAR_AND_NEED_REWARD;

        NetworkManager.instance.SendGuideQuestSubClear(sub.questId, sub.questSubId, QuestStateClear);

        if (GuideProcessManager.instance.guideQuestSubId == sub.questSubId)
            GuideProcessManager.instance.EndGuideProcess();

        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewGuideQuest, true);

        if (isDeferredResult)
        {
            defferedResult = true;
            return;
        }

        if (isShowWindow && isShowClearedQuestAutomatically && GUIManager.instance != null && GUIManager.instance.IsOpen(WindowType.MainLobby))
        {
            GUIManager.instance.OpenWindow(WindowType.GuideQuestPopupGUI);
        }
    }
}
