using UnityEngine;

/// <summary>
/// One dungeon on a region map (the dungeon lists place it at its route's dgX, dgY): its number,
/// name, stamina cost, type mark, clear grade, the new mark and the enter button. A tap on the
/// enter button opens the dungeon's details while the button is On; a dungeon the route does not
/// reach yet (Off) or one that cannot be played (Disable) only plays the cancel sound.
/// </summary>
public class DungeonElement : MonoBehaviour
{
    // -----------------------------------------------------
    // Member Variable
    // -----------------------------------------------------
    /// <summary>
    /// The type marks, indexed by DungeonType (Battle, Boss, Event); scenario dungeons show the
    /// boss mark.
    /// </summary>
    [SerializeField]
    protected GameObject[] uiDungeonTypes;
    [SerializeField]
    protected UISprite uiBossIcon;
    [SerializeField]
    protected UILabel uiNumber;
    [SerializeField]
    protected UILabel uiName;
    [SerializeField]
    protected UILabel uiStamina;
    [SerializeField]
    protected UISprite uiGrade;
    [SerializeField]
    protected GameObject uiNewSprite;
    /// <summary>
    /// The mark over the dungeon to play next.
    /// </summary>
    [SerializeField]
    protected GameObject uiCurrentMark;
    /// <summary>
    /// Shown over a dungeon a clear has just opened, until its details are opened.
    /// </summary>
    [SerializeField]
    protected GameObject uiPointEffect;
    [SerializeField]
    protected SpriteOnOff uiDungeonEnter;

    protected DungeonData _dungeonData;
    protected GameStageType gameStageType;
    protected ButtonState buttonState = ButtonState.None;
    protected bool isCurrent;

    /// <summary>
    /// The dungeon shown; -1 before any is.
    /// </summary>
    public int dungeonId
    {
        get { return _dungeonData == null ? -1 : _dungeonData.dgId; }
    }

    public DungeonData dungeonData
    {
        get { return _dungeonData; }
    }

    public ButtonState enterState
    {
        get { return buttonState; }
    }

    public bool isCurrentDungeon
    {
        get { return isCurrent; }
    }

    // -----------------------------------------------------
    // Unity Function
    // -----------------------------------------------------
    protected virtual void Awake()
    {
        if (uiDungeonEnter != null)
            UIEventListener.Get(uiDungeonEnter.gameObject).onClick += OnEnterButtonPressed;
    }

    protected virtual void OnDestroy()
    {
        if (uiDungeonEnter != null)
            UIEventListener.Get(uiDungeonEnter.gameObject).onClick -= OnEnterButtonPressed;
    }

    // -----------------------------------------------------
    // Base Function
    // -----------------------------------------------------
    /// <summary>
    /// Shows a dungeon: index is its number on the route (the route id), state the enter button's
    /// look (On: may be entered, Off: not reached yet). The grade shows for a cleared dungeon, the
    /// new mark for one reached and never played.
    /// </summary>
    public virtual void UpdateDungeonElement(DungeonData dungeon, GameStageType gameStageType, byte index, ButtonState state)
    {
        _dungeonData = dungeon;
        this.gameStageType = gameStageType;
        buttonState = state;

        if (dungeon == null)
        {
            gameObject.SetActive(false);
            return;
        }

        UpdateDungeonTypes(dungeon);
        UpdateDungeonNumber(index);

        if (uiName != null)
        {
            uiName.text = GameRule.instance.IsScenarioDungeonType(dungeon.dgType) ? dungeon.epiName : dungeon.dgName;
        }

        if (uiStamina != null)
        {
            uiStamina.text = string.Format(StringTableManager.GetString(UIText.StatInteger), GameRule.GetDungeonCost(dungeon));
        }

        if (uiDungeonEnter != null)
            uiDungeonEnter.state = state;

        UpdateGrade();

        if (uiNewSprite != null)
        {
            bool isNew = state == ButtonState.On && DungeonManager.instance.IsPlayedDungeon(dungeon.dgId) == false;
            uiNewSprite.SetActive(isNew);
        }

        ShowPointDungeon(false);
    }

    /// <summary>
    /// Marks the dungeon as the one to play next (or clears the mark).
    /// </summary>
    public virtual void SetCurrentDungeon(bool isCurrent)
    {
        this.isCurrent = isCurrent;
        if (uiCurrentMark != null)
            uiCurrentMark.SetActive(isCurrent);
    }

    /// <summary>
    /// Points at the dungeon a clear has just opened; the map then waits for a touch on its enter
    /// button.
    /// </summary>
    public void ShowPointDungeon(bool isPointDungeon)
    {
        if (uiPointEffect != null)
            uiPointEffect.SetActive(isPointDungeon);

        if (isPointDungeon && uiDungeonEnter != null && GUIManager.instance != null)
            GUIManager.instance.dungeonGUIManager.waitForTouchGameObject = uiDungeonEnter.gameObject;
    }

    /// <summary>
    /// The enter button, for the tutorial to point at.
    /// </summary>
    public GameObject GetDungeonEnterButtonObj()
    {
        return uiDungeonEnter != null ? uiDungeonEnter.gameObject : null;
    }

    // -----------------------------------------------------
    // Local Function
    // -----------------------------------------------------
    protected void UpdateDungeonTypes(DungeonData dungeon)
    {
        int dungeonType = dungeon.dgType;
        if (GameRule.instance.IsScenarioDungeonType(dungeon.dgType))
            dungeonType = (int)DungeonType.Boss;

        if (uiDungeonTypes != null)
        {
            for (int i = 0; i < uiDungeonTypes.Length; ++i)
            {
                if (uiDungeonTypes[i] != null)
                    uiDungeonTypes[i].SetActive(i == dungeonType);
            }
        }

        if (uiBossIcon == null)
            return;

        // The boss mark shows the first creature a mission of the dungeon gives.
        CreatureData boss = null;
        if (GameRule.instance.IsBossDungeonType((DungeonType)dungeonType))
        {
            int missionDungeonId;
            int geneId = GameRule.GetGeneIDInDungeonAllMission(dungeon.dgId, out missionDungeonId);
            boss = CreatureDataManager.GetData(geneId);
        }

        if (boss != null)
        {
            string spriteName = GameRule.ChangeCreatureSpriteName(boss.creatureIcon, 5);
            uiBossIcon.atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, spriteName);
            uiBossIcon.spriteName = spriteName;
            uiBossIcon.gameObject.SetActive(true);
        }
        else
        {
            uiBossIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// "region-number" on a region's map ("3-2"), the number alone where regions are not
    /// numbered (event and daily regions), the scenario title for a scenario dungeon.
    /// </summary>
    protected virtual void UpdateDungeonNumber(int dungeonNumber)
    {
        if (uiNumber == null)
            return;

        if (GameRule.instance.IsScenarioDungeonType(_dungeonData.dgType))
        {
            uiNumber.text = StringTableManager.GetString(UIText.ScenarioTitle);
            return;
        }

        RegionData region = RegionDataManager.GetData(_dungeonData.regionId);
        if (region == null || region.regionNo <= 0 || gameStageType != GameStageType.Basic)
            uiNumber.text = dungeonNumber.ToString();
        else
            uiNumber.text = string.Format("{0}-{1}", region.regionNo, dungeonNumber);
    }

    protected void UpdateGrade()
    {
        if (uiGrade == null)
            return;

        DungeonClear dungeonClear = buttonState == ButtonState.On ? DungeonManager.instance.GetDungeonClear(_dungeonData.dgId) : null;
        if (dungeonClear != null && dungeonClear.scoreGrade != (int)ScoreGradeType.None)
        {
            uiGrade.spriteName = SpriteManager.GetScoreGradeSprite((ScoreGradeType)dungeonClear.scoreGrade);
            uiGrade.gameObject.SetActive(true);
        }
        else
        {
            uiGrade.gameObject.SetActive(false);
        }
    }

    protected virtual void OnEnterButtonPressed(GameObject go)
    {
        if (_dungeonData == null)
            return;

        if (buttonState != ButtonState.On)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        DungeonManager.instance.targetMaterialDungeonID = -1;
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(_dungeonData.dgId);
    }
}
