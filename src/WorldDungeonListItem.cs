/*
 * Displays one dungeon entry in a region's dungeon list. UpdateDungeonElement stores the
 * DungeonData and then, in order, sets the type icon, the number label, the enter button state,
 * the new marker, the grade and first-clear reward (only for enabled entries), the title and the
 * stamina cost. Region type 11 has its own rules throughout: no stamina icon, zero cost once
 * cleared, an SS grade on clear, and a reward icon only before clear. Clicking the enter button
 * opens the dungeon detail through dungeonGUIManager unless the button is disabled.
 * DirectOpenDungeon and ShowPointDungeon toggle the highlight and darken overlays.
 */
using UnityEngine;

public class WorldDungeonListItem : MonoBehaviour
{
    // -----------------------------------------------------
    // Member Variable
    // -----------------------------------------------------    
    [SerializeField]
    protected GameObject[] uiDungeonTypes = new GameObject[3];
    /// <summary>
    /// Its state is both shown and enforced: OnGoButtonPressed refuses entry while it is Disable.
    /// </summary>
    [SerializeField]
    protected SpriteOnOff uiDungeonEnter;
    [SerializeField]
    protected UISprite uiBossIcon;
    [SerializeField]
    protected UILabel uiNumber;
    [SerializeField]
    private GameObject uiEventPoint;
    [SerializeField]
    private GameObject uiEventDarken;
    [SerializeField]
    protected UILabel uiStoryTitle;
    [SerializeField]
    private UILabel uiStamina;
    [SerializeField]
    private UISprite uiGrade;
    [SerializeField]
    private GameObject uiNewSprite;
    [SerializeField]
    private UISprite uiStaminaIcon;

    [SerializeField]
    private GameObject uiRewardIconParent;

    protected DungeonData _dungeonData;
    /// <summary>
    /// Returns -1 until UpdateDungeonElement has assigned dungeon data.
    /// </summary>
    public int dungeonId {
        get {   return _dungeonData == null ? -1 : _dungeonData.dgId;   }
    }

    protected GameStageType gameStageType;
    protected int dungeonIndex;

    /// <summary>
    /// Created lazily by UpdateReward under uiRewardIconParent, reused on later updates and
    /// destroyed in OnDestroy.
    /// </summary>
    private RewardIcon uiRewardIcon;
    // -----------------------------------------------------
    // Unity Function
    // -----------------------------------------------------    
    private void Start()
    {
        UIEventListener.Get(uiDungeonEnter.gameObject).onClick += OnGoButtonPressed;
    }
 
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // Removing the compose-effect handler is harmless if it was never added. Hiding the point
        // marker keeps an old highlight from showing when the item is re-enabled.
        if( GUIManager.instance != null && GUIManager.instance.composeDirectManager != null )
            GUIManager.instance.composeDirectManager.OnComposeEffectBeforeDestroyEvent -= OnCompleteOpenDungeonEffect;

        if( uiEventPoint != null && uiEventPoint.activeSelf )
            uiEventPoint.SetActive(false);
    }

    private void OnDestroy()
    {
        if (uiRewardIcon != null)
            Destroy(uiRewardIcon.gameObject);

        if (uiDungeonEnter != null)
            UIEventListener.Get(uiDungeonEnter.gameObject).onClick -= OnGoButtonPressed;   
    }

    // -----------------------------------------------------
    // Event Function
    // -----------------------------------------------------
    public void UpdateDungeonElement(DungeonData dungeon, GameStageType gameStageType, byte index, ButtonState state)
    {
        // Must be stored first, because UpdateDungeonNumber, UpdateGrades and UpdateReward all
        // read _dungeonData.
        _dungeonData = dungeon;
        this.gameStageType = gameStageType;
        
        UpdateDungeonTypes(dungeon, state);
        UpdateDungeonNumber(index);
        
        uiDungeonEnter.state = state;

        // 클리어 보상 / 등급   ( On 상태인 놈들 중 클리어 보상이 있는 던전만 )
        RegionData regionData = RegionDataManager.GetData(_dungeonData.regionId);
        
        // The new marker shows only for dungeons never played, and never in region type 13.
        if( DungeonManager.instance.IsPlayedDungeon(dungeon.dgId) == true || regionData.regionType == 13)
            uiNewSprite.SetActive(false);
        else
            uiNewSprite.SetActive(true);

        // Grades and rewards are refreshed only for enabled entries. In any other state they keep
        // whatever an earlier update set on this item.
        if (state == ButtonState.On)
        {
            UpdateGrades();
            UpdateReward();
        }


        // 스토리 수정
        if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType))
            uiStoryTitle.text = string.Format("{0}", dungeon.epiName);
        else
            uiStoryTitle.text = string.Format("{0}", dungeon.dgName);

        if (uiStaminaIcon != null)
        {
            if (regionData.regionType == 11)
                uiStaminaIcon.gameObject.SetActive(false);
            else
                uiStaminaIcon.gameObject.SetActive(true);
        }

        // The cost comes from GameRule, but region type 11 shows 0 once the dungeon is cleared.
        // For example, a cost of 5 is shown as 5 before the clear and 0 after it.
        int stamina = GameRule.GetDungeonCost(dungeon);
        if (regionData.regionType == 11 && DungeonManager.instance.isClearDungeon(dungeon.dgId) == true)
            stamina = 0;
        uiStamina.text = string.Format(StringTableManager.GetString(UIText.StatInteger), stamina);
    }
    // -----------------------------------------------------
    // Local Function
    // -----------------------------------------------------
    protected void UpdateDungeonTypes(DungeonData dungeon, ButtonState isClear)
    {
        // Scenario dungeons share the Boss icon slot. A type value at or beyond the array length
        // leaves all icons as they were. Otherwise exactly the matching non-null slot is switched
        // on.
        byte dungeonType = dungeon.dgType;
        if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType))
            dungeonType = (byte)DungeonType.Boss;

        if (dungeonType >= uiDungeonTypes.Length)
            return;

		for( int i = 0; i < uiDungeonTypes.Length; ++i )
        {
            if (uiDungeonTypes[i] == null)
                continue;
            if (i == dungeonType)
                uiDungeonTypes[i].gameObject.SetActive(true);
            else
                uiDungeonTypes[i].gameObject.SetActive(false);
        }

        // Boss entries take their icon from the monster of the first gene found in the dungeon's
        // missions, using sprite variant 5. If no creature data exists, the entry falls back to
        // the Battle icon.
        if( uiDungeonTypes[(byte)dungeonType] != null && GameRule.instance.IsBossDungeonType((DungeonType)dungeonType) )
        {
            int missionIndex = -1;
            int firstGene = GameRule.GetGeneIDInDungeonAllMission(dungeon.dgId, out missionIndex);     // 보스 몬스터를 찾는 방식하여 발생하는 에러는 제대로 된 에러가 아니다. ( 스크립트 자체 구조에 문제 )
            CreatureData fiirstMonsterData = CreatureDataManager.GetData(firstGene);
            if( fiirstMonsterData != null )
            {
                string spriteName = GameRule.ChangeCreatureSpriteName(fiirstMonsterData.creatureIcon, 5);
                uiBossIcon.atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, spriteName);
                uiBossIcon.spriteName = spriteName;
            }
            else
            {
                uiDungeonTypes[(byte)dungeon.dgType].gameObject.SetActive(false);
                if (uiDungeonTypes[(byte)DungeonType.Battle] != null)
                {
                    uiDungeonTypes[(byte)DungeonType.Battle].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Region id 256 and the bridge region show no number, and scenario dungeons show a title
    /// instead. Region type 11 and region id 2384 show the plain dungeon number. All other regions
    /// show "region-dungeon". From region id 275 up, the bridge region's regionNo is subtracted
    /// from the region number: with regionNo 12, bridge regionNo 10 and dungeon 3 the label reads
    /// "2-3", while below 275 it reads "12-3".
    /// </summary>
    protected void UpdateDungeonNumber(int dungeonNumber)
    {
        if (_dungeonData.regionId == 256 || _dungeonData.regionId == DungeonGUIManager.BridgeRegionId)
        {
            uiNumber.gameObject.SetActive(false);
        }
        else if (GameRule.instance.IsScenarioDungeonType((DungeonType)_dungeonData.dgType))
        {
            uiNumber.text = StringTableManager.GetString(UIText.ScenarioTitle);
            uiNumber.gameObject.SetActive(true);
        }
        else
        {
            RegionData regionData = RegionDataManager.GetData(_dungeonData.regionId);
            int regionIndex = regionData.regionNo;
            if (regionData.regionType == 11 || regionData.regionId == 2384) // 무한 때문에 수정
            {
                uiNumber.text = string.Format("{0}", dungeonNumber);
                uiNumber.gameObject.SetActive(true);
            }
            else
            {
                if (_dungeonData.regionId >= 275 && RegionDataManager.GetData(DungeonGUIManager.BridgeRegionId) != null)
                    regionIndex -= RegionDataManager.GetData(DungeonGUIManager.BridgeRegionId).regionNo;

                uiNumber.text = string.Format("{0}-{1}", regionIndex, dungeonNumber);
                uiNumber.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Region type 11 shows a fixed SS grade once the dungeon is cleared. Other regions show the
    /// grade stored in the clear record, and the grade is hidden when no record exists.
    /// </summary>
    protected void UpdateGrades()
    {
        int dungeonId = _dungeonData.dgId;
        RegionData regionData = RegionDataManager.GetData(_dungeonData.regionId);
        if (regionData.regionType == 11)
        {
            if (DungeonManager.instance.isClearDungeon(dungeonId) == true)
            {
                uiGrade.spriteName = SpriteManager.GetScoreGradeSprite(ScoreGradeType.SS);
                uiGrade.gameObject.SetActive(true);
            }
            else
            {
                uiGrade.gameObject.SetActive(false);
            }
        }
        else
        {
            DungeonClear dungeonClear = DungeonManager.instance.GetDungeonClear(dungeonId);
            ScoreGradeType gradeType = ScoreGradeType.None;
            if (dungeonClear != null)
            {
                gradeType = (ScoreGradeType)dungeonClear.scoreGrade;
                uiGrade.spriteName = SpriteManager.GetScoreGradeSprite(gradeType);
                uiGrade.gameObject.SetActive(true);
            }
            else
            {
                uiGrade.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only region type 11 dungeons that are not yet cleared show a reward icon, filled from their
    /// first-clear reward data. In every other case the whole reward parent is hidden.
    /// </summary>
    protected void UpdateReward()
    {
        int dungeonId = _dungeonData.dgId;
        RegionData regionData = RegionDataManager.GetData(_dungeonData.regionId);
        if (regionData.regionType == 11)
        {
            if (DungeonManager.instance.isClearDungeon(dungeonId) == false)
            {
                uiRewardIconParent.SetActive(true);
                if (uiRewardIcon == null)
                {
                    WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
                    // The icon is instantiated once, placed under the parent with the prefab's
                    // transform and recentred at zero.
                    uiRewardIcon = Instantiate(widgetGUIPrefabs.rewardIconPrefab) as RewardIcon;
                    UtilFunc.SetTransform(uiRewardIcon.gameObject, uiRewardIconParent.transform, widgetGUIPrefabs.rewardIconPrefab.transform);
                    uiRewardIcon.transform.localPosition = Vector3.zero;
                }

                FirstRewardData firstRewardData = FirstRewardDataManager.GetData(dungeonId);
                if (firstRewardData == null)
                {
                    uiRewardIcon.gameObject.SetActive(false);
                }
                else
                {
                    uiRewardIcon.UpdateDisplayAtReward(firstRewardData, true);
                }
                // Shown only when first-clear reward data exists for this dungeon.
                uiRewardIcon.gameObject.SetActive(firstRewardData != null);
            }
            else
            {
                uiRewardIconParent.SetActive(false);
            }
        }
        else
        {
            uiRewardIconParent.SetActive(false);
        }
    }

    public void SetCurrentDungeon(bool isCurrent)
    {
        int dungeonType = _dungeonData.dgType;

        for( int i = 0; i < uiDungeonTypes.Length; ++i )
        {
            if (uiDungeonTypes[i] == null)
                continue;

            if (i == dungeonType)
                continue;
            
        }
    }

    /// <summary>
    /// A pointed dungeon gets the highlight without the darken overlay, and its enter button
    /// becomes the object dungeonGUIManager waits to be touched. A non-pointed dungeon gets the
    /// darken overlay instead.
    /// </summary>
    public void DirectOpenDungeon(bool isPointDungeon)
    {
        ShowPointDungeon(isPointDungeon, !isPointDungeon);

        // 닫혀있던 던전을 클리어 했을 시 새로 열린 던전으로 포인트를 찍어줍니다. / 터치 비활성화
        if (isPointDungeon)
            GUIManager.instance.dungeonGUIManager.waitForTouchGameObject = uiDungeonEnter.gameObject;
    }

    public void ShowPointDungeon(bool isPointDungeon, bool isClosedDungeon = false)
    {
        if (uiEventPoint != null)
            uiEventPoint.SetActive(isPointDungeon);
        if (uiEventDarken != null)
            uiEventDarken.SetActive(isClosedDungeon);
    }
    
    /// <summary>
    /// Closes the input-blocking window and detaches itself, so it runs once per subscription.
    /// </summary>
    private void OnCompleteOpenDungeonEffect()
    {
        GUIManager.instance.CloseWindow(WindowType.InputBreaker);
        GUIManager.instance.composeDirectManager.OnComposeEffectBeforeDestroyEvent -= OnCompleteOpenDungeonEffect;
    }
    
     // 튜토리얼 용 함수
    public GameObject GetDungeonEnterButtonObj()
    {
        return uiDungeonEnter.gameObject;
    }
    
    /// <summary>
    /// A disabled button only plays the cancel sound. Otherwise the target material dungeon is
    /// cleared before the detail view opens for this entry's dungeon id.
    /// </summary>
    protected void OnGoButtonPressed(GameObject go)  // 던전 진입
    { 
        if (uiDungeonEnter.state == ButtonState.Disable)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }
        else
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        }
        
        DungeonManager.instance.targetMaterialDungeonID = -1;
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(_dungeonData.dgId);
    }
}
