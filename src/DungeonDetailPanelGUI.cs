using UnityEngine;

/// <summary>
/// What the panels of the dungeon details window (DungeonDetailInfoGUI) share: each is a window
/// GUIManager makes once and the details window places under itself, and shows one kind of
/// dungeon: its name, number, goal and stamina cost, and the enter button, which sends the start
/// request of that kind of dungeon. The back key belongs to the details window, so a panel pushes
/// none of its own.
/// </summary>
public abstract class DungeonDetailPanelGUI : WindowGUI
{
    [SerializeField]
    protected UILabel uiDungeonName;
    [SerializeField]
    protected UILabel uiDungeonNumber;
    [SerializeField]
    protected UILabel uiDungeonDesc;
    [SerializeField]
    protected UILabel uiStaminaCost;
    [SerializeField]
    protected UISprite uiStaminaIcon;
    [SerializeField]
    public SpriteOnOff uiEnterButton;

    protected DungeonData currentDungeon;

    protected override void Awake()
    {
        if (uiEnterButton != null)
        {
            uiEnterButton.SetLabel(StringTableManager.GetString(UIText.CommonEnterDungeon));
            UIEventListener.Get(uiEnterButton.gameObject).onClick += OnEnterButtonPressed;
        }
    }

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    protected override void OnDestroy()
    {
        if (uiEnterButton != null)
            UIEventListener.Get(uiEnterButton.gameObject).onClick -= OnEnterButtonPressed;
    }

    /// <summary>
    /// Shows what every panel shows of a dungeon; the enter button is On when the dungeon may be
    /// entered (cleared, or reached by its route), else Off.
    /// </summary>
    protected void ShowDungeon(DungeonData dungeon)
    {
        currentDungeon = dungeon;
        if (dungeon == null)
            return;

        bool isScenario = GameRule.instance.IsScenarioDungeonType(dungeon.dgType);
        if (uiDungeonName != null)
            uiDungeonName.text = isScenario ? dungeon.epiName : dungeon.dgName;
        if (uiDungeonNumber != null)
            uiDungeonNumber.text = GetDungeonNumberText(dungeon);
        if (uiDungeonDesc != null)
            uiDungeonDesc.text = dungeon.mainDesc;

        int cost = GameRule.GetDungeonCost(dungeon);
        if (uiStaminaCost != null)
        {
            uiStaminaCost.gameObject.SetActive(cost > 0);
            uiStaminaCost.text = string.Format(StringTableManager.GetString(UIText.StatInteger), cost);
        }
        if (uiStaminaIcon != null)
            uiStaminaIcon.gameObject.SetActive(cost > 0);

        if (uiEnterButton != null)
            uiEnterButton.state = GameRule.PossibleEnterDungeon(dungeon.dgId) ? ButtonState.On : ButtonState.Off;
    }

    /// <summary>
    /// "region-number" for a dungeon of a numbered region, the number alone otherwise.
    /// </summary>
    protected static string GetDungeonNumberText(DungeonData dungeon)
    {
        if (GameRule.instance.IsScenarioDungeonType(dungeon.dgType))
            return StringTableManager.GetString(UIText.ScenarioTitle);

        RegionData region = RegionDataManager.GetData(dungeon.regionId);
        if (region != null && region.regionNo > 0 && GameRule.GetGameStageTypeFromRegionId(region.regionId) == GameStageType.Basic)
            return string.Format("{0}-{1}", region.regionNo, dungeon.dgNo);
        return dungeon.dgNo.ToString();
    }

    /// <summary>
    /// A dungeon that may not be entered only plays the cancel sound; otherwise the start request
    /// goes out.
    /// </summary>
    protected virtual void OnEnterButtonPressed(GameObject go)
    {
        if (currentDungeon == null)
            return;

        if (uiEnterButton != null && uiEnterButton.state != ButtonState.On)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlaySFX(UISoundType.Button_GoDungeon, gameObject);
        SendStartGame();
    }

    /// <summary>
    /// Sends the start request of the dungeon shown; false when it could not be sent.
    /// </summary>
    protected abstract bool SendStartGame();
}
