using System.Collections;
using UnityEngine;

/// <summary>
/// The dimension break's map in the dungeon list window: its stages in route order (each fought
/// against another lord's team), the stamina potions left with the time to their reset, and the
/// restart button that starts the dimension break again from its first stage. After a restart the
/// window plays the restart direction (ActivateForRestart, then ActivateRestartButtonWithDelay
/// once it ends); the route direction (EventGenerator.UpdateDimensionBreakRouteDirection) points
/// at the stage to fight next.
/// </summary>
public class DimensionDungeonListGUI : DungeonListGUI
{
    [SerializeField]
    private UIButton uiRestartButton;
    [SerializeField]
    private UILabel uiPotionTitle;
    [SerializeField]
    private UILabel uiPotionCount;
    [SerializeField]
    private UILabel uiResetTimeTitle;
    [SerializeField]
    private UILabel uiResetTime;

    /// <summary>
    /// True from ActivateForRestart until the restart button is given back.
    /// </summary>
    private bool isRestarting;

    private float elapsedTimeUpdate;

    private void Awake()
    {
        if (uiRestartButton != null)
        {
            uiRestartButton.titleText = StringTableManager.GetString(UIText.DimensionBreakRestart);
            UIEventListener.Get(uiRestartButton.gameObject).onClick += OnRestartButtonPressed;
        }
        if (uiPotionTitle != null)
            uiPotionTitle.text = StringTableManager.GetString(UIText.DimensionBreakPotionTitle);
        if (uiResetTimeTitle != null)
            uiResetTimeTitle.text = StringTableManager.GetString(UIText.InfinityDungeonInitTimeTitle);
    }

    private void OnEnable()
    {
        EventGenerator.instance.OnUpdateDimensionBreakRouteDirection += OnUpdateRouteDirection;
    }

    private void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateDimensionBreakRouteDirection -= OnUpdateRouteDirection;
    }

    private void OnDestroy()
    {
        if (uiRestartButton != null)
            UIEventListener.Get(uiRestartButton.gameObject).onClick -= OnRestartButtonPressed;
    }

    /// <summary>
    /// The time to the potions' reset is counted down once a second.
    /// </summary>
    private void Update()
    {
        elapsedTimeUpdate += Time.deltaTime;
        if (elapsedTimeUpdate < 1f)
            return;
        elapsedTimeUpdate = 0f;
        UpdateStamina();
    }

    public override void Activate()
    {
        base.Activate();
        UpdateStamina();

        if (isRestarting == false && uiRestartButton != null)
            uiRestartButton.isEnabled = true;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        isRestarting = false;
    }

    public override void UpdateRegionInfo()
    {
        base.UpdateRegionInfo();
        UpdateStamina();
    }

    /// <summary>
    /// Shows the map again after a restart: every stage as the new run stands, with the restart
    /// button held off and no stage pointed at while the restart direction plays.
    /// </summary>
    public void ActivateForRestart()
    {
        isRestarting = true;
        if (uiRestartButton != null)
            uiRestartButton.isEnabled = false;

        base.Activate();
        UpdateStamina();

        for (int i = 0; i < dungeonElements.Count; ++i)
        {
            if (dungeonElements[i] != null && dungeonElements[i].gameObject.activeSelf)
            {
                dungeonElements[i].SetCurrentDungeon(false);
                dungeonElements[i].ShowPointDungeon(false);
            }
        }
    }

    /// <summary>
    /// Gives the restart button back after delay seconds (of game time).
    /// </summary>
    public void ActivateRestartButtonWithDelay(float delay)
    {
        if (uiRestartButton != null)
            uiRestartButton.isEnabled = false;

        if (gameObject.activeInHierarchy == false)
        {
            EnableRestartButton();
            return;
        }

        StopCoroutine("EnableRestartButtonAfter");
        StartCoroutine("EnableRestartButtonAfter", delay);
    }

    /// <summary>
    /// DimensionIslandEntryButton and LostIslandEntryRegionButton point at the stage to fight next
    /// (the first stage when every stage is cleared); the other steps as any list.
    /// </summary>
    public override GameObject GetDungeonIconGo(TutorialUIBtnPhase uiType)
    {
        if (uiType == TutorialUIBtnPhase.DimensionIslandEntryButton || uiType == TutorialUIBtnPhase.LostIslandEntryRegionButton)
        {
            DungeonElement element = GetCurrentStageElement();
            return element != null ? element.GetDungeonEnterButtonObj() : null;
        }
        return base.GetDungeonIconGo(uiType);
    }

    private IEnumerator EnableRestartButtonAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        EnableRestartButton();
    }

    private void EnableRestartButton()
    {
        isRestarting = false;
        if (uiRestartButton != null)
            uiRestartButton.isEnabled = true;
    }

    private void UpdateStamina()
    {
        DimensionBreakManager dimensionBreak = DimensionBreakManager.instance;
        if (uiPotionCount != null)
            uiPotionCount.text = string.Format(StringTableManager.GetString(UIText.StatInteger), dimensionBreak.potionCount);

        if (uiResetTime != null)
        {
            if (dimensionBreak.resetSecond < 0)
            {
                uiResetTime.text = string.Empty;
            }
            else
            {
                bool lessThanOneSecond;
                uiResetTime.text = GameRule.instance.GetLeftTimeString(UtilFunc.GetUtcNow().AddSeconds(dimensionBreak.leftResetSeconds), out lessThanOneSecond);
            }
        }
    }

    /// <summary>
    /// The stage to fight next: the current one, else the first shown.
    /// </summary>
    private DungeonElement GetCurrentStageElement()
    {
        DungeonElement first = null;
        for (int i = 0; i < dungeonElements.Count; ++i)
        {
            DungeonElement element = dungeonElements[i];
            if (element == null || element.gameObject.activeSelf == false)
                continue;
            if (element.isCurrentDungeon)
                return element;
            if (first == null)
                first = element;
        }
        return first;
    }

    /// <summary>
    /// The route direction: the stage to fight next is marked and pointed at.
    /// </summary>
    private void OnUpdateRouteDirection()
    {
        if (isActivated == false)
            return;

        DungeonElement target = null;
        for (int i = 0; i < routeDataList.Count && i < dungeonElements.Count; ++i)
        {
            DungeonElement element = dungeonElements[i];
            if (target == null && element.enterState == ButtonState.On && DungeonManager.instance.isClearDungeon(element.dungeonId) == false)
                target = element;
            element.SetCurrentDungeon(element == target);
            element.ShowPointDungeon(false);
        }

        if (target != null)
            target.ShowPointDungeon(true);
    }

    /// <summary>
    /// Asks the server to start the dimension break again; the window plays the restart once it
    /// answers (DimensionBreakNetworkEventType.CompleteStartDimensionBreak).
    /// </summary>
    private void OnRestartButtonPressed(GameObject go)
    {
        if (isRestarting || (uiRestartButton != null && uiRestartButton.isEnabled == false))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendReqDimensionBreakRestart();
    }
}
