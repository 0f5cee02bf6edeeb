/*
 * Drives the in-battle HUD by fanning game, camp-turn, character-turn, battle and action events
 * out to many sub-windows, and picks the ones to touch from GameStage.instance.stageType.
 * PreStartGame fetches those sub-windows from GUIManager and hooks their events, so it must run
 * before StartGame, ChangeUIMode or PartGUIActive, which use the references without checks.
 * PartGUIActive shows and hides groups of widgets through GameGUIType bit flags, and it does
 * nothing until GameStage reports the game started unless the caller forces it. The flags
 * isShowPopup, isShowCharacterDetailPopup and isBuffIconDetail gate the character detail popup,
 * and the close handler clears the first two after a short coroutine delay. A single destination
 * mark is loaded lazily from an asset bundle and moved between tiles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inherits OpenWindow and CloseWindow from WindowGUI and adds its own clean-up around them; many
/// public methods here are event hooks that the battle flow calls in turn order.
/// </summary>
public class GameGUI : WindowGUI
{
    /// <summary>
    /// HUD Text Prefab Setting Values
    /// </summary>
    private const int HUDTextPositionNum = 3;
    private const int HUDTextLineNum = 5;

    /// <summary>
    /// Root of the mode-dependent layout. ChangeUIMode mirrors it 180 degrees about Y for the
    /// right-handed option, and HideUIMenuAsBattle / ShowUIMenuAsBattle switch the whole subtree
    /// off and on.
    /// </summary>
    [SerializeField]
    public GameObject uiGameUIModeParent;

    // 분리된 게임 UI 들
    private MenuButtonGUI uiMenuButtonGUI;
    private PauseInGameGUI uiPauseGUI;
    private CharacterDetailPopupGUI uiCharacterDetailPopup;
    /// <summary>
    /// Set in the inspector rather than fetched in PreStartGame; StartGame and OnMenuPopup call it
    /// without a null check, so it must be assigned.
    /// </summary>
    [SerializeField]
    private EffectStringPopupManager uiEffectStringPopupManager;
    private ActionButtonGUI uiActionButtonGUI;
    private LordSkillGUI uiLordSkillGUI;
    private FriendChangeGUI uiFriendChangeGUI;
    private TurnTableGUI uiTurnTableGUI;
    private BattleInfoGUI uiBattleInfoGUI;
    private StrategyInfoGUI uiStrategyInfoGUI;
    private SkillInfoGUI uiSkillInfo;
    private CoopPlayDirectionGUI uiCoopPlay;
    private ScoreTableGUI uiScoreTableGUI;
    private StageTableGUI uiStageTableGUI;
    private UnderAttackNoticeGUI uiUnderAttackNoticeGUI;
    private TurnNoticeGUI uiTurnNoticeGUI;
    /// <summary>
    /// Null until BossHUDCreate builds it on demand, which is why StartGame, EndGame and the
    /// BossHUD* methods check it first.
    /// </summary>
    private BossHUDGUI uiBossHUD;
    /// <summary>
    /// Fetched in PreStartGame only for WorldBoss stages, or created on request by
    /// CreateWorldBossShipHUD; other stages leave it null.
    /// </summary>
    private WorldBossRaidScoreGUI uiWorldBossRaidScoreGUI;
    private GuildRaidScoreGUI uiGuildRaidScoreGUI;
    /// <summary>
    /// Component taken from the same GameObject as uiWorldBossRaidScoreGUI, not a window of its
    /// own.
    /// </summary>
    private WorldBossShipHUDGUI uiWorldBossShipHUD;
    /// <summary>
    /// Fetched only for WorldBoss stages, so ChangeUIMode, SetLordSkillUI and
    /// ResetUIAsPlayerCampAnhilated must null-check it.
    /// </summary>
    private CrystalSkillGUI uiCrystalSkillGUI;
    private PVPVSInfoGUI uiPVPVSInfoGUI;

    /// <summary>
    /// Indexed by (int)HudTextType; every HudTextType value passed to the HUD text methods needs a
    /// matching slot.
    /// </summary>
    [SerializeField]
    public HUDTextsManager uiHudTextPrefabs;

    private SkillTileOccupyGUI uiSkillTileOccupy;
    private LordSkillTitleGUI uiLordSkilltitle;

    // 스킬 사용시 대상 턴테이블 hud update 시간차 때문에
    private BaseHUDGUI castHudGUI;
    /// <summary>
    /// Replaced by a fresh instance on each qualifying camp turn in StartCampTurn, and destroyed
    /// when the pause menu opens.
    /// </summary>
    private TurnMessageGUI uiTurnMessage;

    // 개별 동적 로딩
    private tk2dSpriteAnimator _uiDestinationMark;

    /// <summary>
    /// Makes the widget setup block in StartTurn run on the first character turn only; Awake is the
    /// only place that sets it back to true.
    /// </summary>
    private bool isFirstStartTurnForUI = true;

    /// <summary>
    /// Loads the DestinationMark prefab on first use, instantiates it, restores its shader and
    /// caches the animator. The == null test on a Unity object is also true once that object has
    /// been destroyed, so a destroyed mark is rebuilt on the next access.
    /// </summary>
    private tk2dSpriteAnimator uiDestinationMark
    {
        get
        {
            if (_uiDestinationMark == null)
            {
                GameObject prefab = null;

                string destSelectBundlePath = ResourceManager.GetAssetBundlePath("/Resources/Map/Component/Mark", "DestinationMark", false);
                prefab = ResourceManager.LoadPrefabFromAssetBundle(destSelectBundlePath, "DestinationMark", true, false);

                GameObject obj = Instantiate(prefab) as GameObject;
                ResourceManager.RestoreShader(obj);
                _uiDestinationMark = obj.GetComponent<tk2dSpriteAnimator>();
                _uiDestinationMark.transform.localScale = Vector3.one;
            }

            return _uiDestinationMark;
        }
    }

    /// <summary>
    /// Set by StartCampTurn for every camp except System0 and MapObject, which leave the previous
    /// value; the coop tweens play only while it is User.
    /// </summary>
    private GameCampType currentCampType;

    public bool
        isPassTurn;

    private bool _isShowPopup;
    /// <summary>
    /// While true, ShowCharacterDetailPopup returns early; the delayed CloseDetailPopup coroutine
    /// clears it.
    /// </summary>
    public bool isShowPopup
    {
        get { return _isShowPopup; }
        set
        {
            _isShowPopup = value;
        }
    }

    public bool
        isShowCharacterDetailPopup;

    private bool _isBuffIconDetail;
    /// <summary>
    /// The setter refreshes buff icons through BaseHUDGUI.UpdateBuffIcon on every assignment, even
    /// one that does not change the value, so the reset in PreStartGame also redraws them.
    /// </summary>
    public bool isBuffIconDetail
    {
        get { return _isBuffIconDetail; }
        set
        {
            _isBuffIconDetail = value;
            BaseHUDGUI.UpdateBuffIcon();
        }
    }

    /// <summary>
    /// 던전 튜토리얼에서만 호출되며, MonsterInfoGUI를 누른 경우 발생
    /// </summary>
    /// <returns>true - MonsterInfoGUI 정상적으로 출력, false - MonsterInfoGUI 출력 불가</returns>
    public delegate bool OnTutorialEventHandler(Character targetCharacter);
    /// <summary>
    /// Consulted only when the current member's tutorial is in progress. With no subscriber the
    /// detail popup is blocked, and a handler that returns false blocks it as well.
    /// </summary>
    public event OnTutorialEventHandler OnTutorialDetailInfoEvent;

    #region Create & Initialize & ETC
    /// <summary>
    /// Re-arms the first-turn widget setup in StartTurn for this component instance.
    /// </summary>
    protected override void Awake()
    {
        isFirstStartTurnForUI = true;
    }

    protected override void Start()
    {
        
    }

    /// <summary>
    /// Reading the property forces the lazy load, so the mark exists and is hidden before any
    /// ShowTileMark call.
    /// </summary>
    protected override void OnEnable()
    {
        uiDestinationMark.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {

    }

    /// <summary>
    /// The mark may be parented under a tile rather than under this object, so it is released here
    /// explicitly as well as through AllDestoryUIPrefab.
    /// </summary>
    protected override void OnDestroy()
    {
        AllDestoryUIPrefab();

        // UIDestinationMark는 Tile을 Parent로 가지는 GUI로, 항상 하나의 GUI를 유지해야 하므로 소멸자에서 생성, 소멸 관리
        if (_uiDestinationMark != null)
            Destroy(_uiDestinationMark.gameObject);
    }

    /// <summary>
    /// Before the base close, hides the tile-occupy and lord-skill-title popups, settles the lord
    /// gauge without animation, removes the strategy emit ball and hides the effect string.
    /// ShowCharacterDetailPopup calls this to clear the HUD ahead of the popup.
    /// </summary>
    public override bool CloseWindow()
    {
        if (uiSkillTileOccupy != null)
            uiSkillTileOccupy.CloseWindow();

        if (uiLordSkilltitle != null)
            uiLordSkilltitle.CloseWindow();

        if (uiLordSkillGUI != null)
            uiLordSkillGUI.LordGaugeUpdateNoDirect();

        if (uiStrategyInfoGUI != null)
            uiStrategyInfoGUI.DestroyEmitBall();

        if (uiEffectStringPopupManager != null)
            uiEffectStringPopupManager.HideEffectString();

        return base.CloseWindow();
    }

    /// <summary>
    /// Advances the effect-string queue before the base open; StartTurn and both paths of the
    /// detail-popup close handler reopen through here.
    /// </summary>
    public override bool OpenWindow()
    {
        if (uiEffectStringPopupManager != null)
            uiEffectStringPopupManager.ForceNextEffectString();

        return base.OpenWindow();
    }
    #endregion

    #region - Interface -
    // 게임이 종료될 때까지 유지되어야 하는 인터페이스들
    public void PreStartGame()
    {
        // UI들 초기화 및 이니셜, 데이터 넘겨주고 하드 코딩
        uiMenuButtonGUI = GUIManager.instance.GetWindow(WindowType.MenuButtonGUI) as MenuButtonGUI;
        // EndGame removes this handler with -= and leaves the pause GUI alone until the menu
        // raises the event.
        uiMenuButtonGUI.OnMenuPopupEvent += OnMenuPopup;
        uiPauseGUI = GUIManager.instance.GetWindow(WindowType.PauseInGameGUI) as PauseInGameGUI;
        uiCharacterDetailPopup = GUIManager.instance.GetWindow(WindowType.CharacterDetailPopupGUI) as CharacterDetailPopupGUI;
        // OnCloseCharacterDetailPopup restores camera, tile effects and HUD icons when the popup
        // closes; EndGame unsubscribes it.
        uiCharacterDetailPopup.OnCloseDetailPopupEvent += OnCloseCharacterDetailPopup;
        uiActionButtonGUI = GUIManager.instance.GetWindow(WindowType.ActionButtonGUI) as ActionButtonGUI;
        uiLordSkillGUI = GUIManager.instance.GetWindow(WindowType.LordSkillGUI) as LordSkillGUI;
        uiFriendChangeGUI = GUIManager.instance.GetWindow(WindowType.FriendChangeGUI) as FriendChangeGUI;
        uiTurnTableGUI = GUIManager.instance.GetWindow(WindowType.TurnTableGUI) as TurnTableGUI;
        uiBattleInfoGUI = GUIManager.instance.GetWindow(WindowType.BattleInfoGUI) as BattleInfoGUI;
        uiStrategyInfoGUI = GUIManager.instance.GetWindow(WindowType.StrategyInfoGUI) as StrategyInfoGUI;
        uiSkillInfo = GUIManager.instance.GetWindow(WindowType.SkillInfoGUI) as SkillInfoGUI;
        uiCoopPlay = GUIManager.instance.GetWindow(WindowType.CoopPlayDirectionGUI) as CoopPlayDirectionGUI;
        uiScoreTableGUI = GUIManager.instance.GetWindow(WindowType.ScoreTableGUI) as ScoreTableGUI;
        uiTurnNoticeGUI = GUIManager.instance.GetWindow(WindowType.TurnNoticeGUI) as TurnNoticeGUI;
        uiStageTableGUI = GUIManager.instance.GetWindow(WindowType.StageTableGUI) as StageTableGUI;
        uiUnderAttackNoticeGUI = GUIManager.instance.GetWindow(WindowType.UnderAttackNoticeGUI) as UnderAttackNoticeGUI;
        uiSkillTileOccupy = GUIManager.instance.GetWindow(WindowType.SkillTileOccupyGUI) as SkillTileOccupyGUI;
        uiLordSkilltitle = GUIManager.instance.GetWindow(WindowType.LordSkillTitleGUI) as LordSkillTitleGUI;
        uiPVPVSInfoGUI = GUIManager.instance.GetWindow(WindowType.PVPVSInfoGUI) as PVPVSInfoGUI;
        // Closed right away so the raid score panel stays hidden until StartGame opens it for
        // GuildRaidDungeon stages.
        uiGuildRaidScoreGUI = GUIManager.instance.GetWindow(WindowType.GuildRaidScroeGUI) as GuildRaidScoreGUI;
        if (uiGuildRaidScoreGUI != null)
            uiGuildRaidScoreGUI.CloseWindow();
        
        // uiWorldBossRaidScoreGUI는 단순히 HUD UI 가 아닌 다른 연출과 연관되어 있기 때문에 다른 곳에서 참조합니다.
        if (GameStage.instance.stageType == GameStageType.WorldBoss)
        {
            uiWorldBossRaidScoreGUI = GUIManager.instance.GetWindow(WindowType.WorldBossRaidScoreGUI) as WorldBossRaidScoreGUI;
            if (uiWorldBossRaidScoreGUI != null)
                uiWorldBossRaidScoreGUI.CloseWindow();

            uiCrystalSkillGUI = GUIManager.instance.GetWindow(WindowType.CrystalSkillGUI) as CrystalSkillGUI;
            if (uiCrystalSkillGUI != null)
                uiCrystalSkillGUI.CloseWindow();
        }
        
        // Resets the popup gates so a restarted or resumed game does not inherit a blocked detail
        // popup.
        isShowPopup = false;
        isShowCharacterDetailPopup = false;
        isBuffIconDetail = false;

        // 서브 GUI들 초기화 && 게임 전체 UI 상태 초기화
        uiMenuButtonGUI.PreStartGame();

        // 소드폴과는 다른 방식의 UI 로직이 들어가게 되므로 lord skill 은 무시합니다.
        if (GameStage.instance.stageType != GameStageType.GuildRaidDungeon
            && GameStage.instance.stageType != GameStageType.WorldBoss)
        {
            // Guild raid and world boss stages skip the lord skill setup; they rely on
            // LordSkillIcon flags in StartTurn instead.
            uiLordSkillGUI.PreStartGame();
        }
        
        // Needs the references fetched above; the crystal skill window is null-checked inside
        // because only WorldBoss stages fetch it.
        ChangeUIMode();

        if (GameStage.instance.stageType != GameStageType.GuildRaidDungeon
            && GameStage.instance.stageType != GameStageType.WorldBoss)
        {
            // isForce is true because GameStage.instance.isStartGame may still be false here, and
            // PartGUIActive would otherwise return without doing anything.
            PartGUIActive(GameGUIType.LordSkillIcon, true, true);
        }

        // Tutorial stages never open the menu button here. GuildRaidDungeon and ArcadeDungeon also
        // leave it closed, and StartGame opens it later for every stage.
        if (GameStage.instance.stageType != GameStageType.Tutorial)
        {
            switch (GameStage.instance.stageType)
            {
                case GameStageType.TowerOfGodEventDungeon:
                case GameStageType.Naked:
                    {
                        uiMenuButtonGUI.OpenWindow();
                        // For these two stage types the tutorial grid box is enabled together with
                        // the menu button.
                        TutorialManager.instance.EnableShowGridBox();
                        break;
                    }
                case GameStageType.GuildRaidDungeon:
                case GameStageType.ArcadeDungeon:
                    {
                        //guild raid 나 arcade dungeon의 경우에는 메뉴 버튼을 튜토리얼이 진행중일때는 브레이킹 하지 않으면 보이지 않는다.
                        break;
                    }
                default:
                    {
                        uiMenuButtonGUI.OpenWindow();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Rebuilds the same references and subscriptions as a fresh start; ResumeGame then restarts
    /// the sub-windows and refreshes turn and score.
    /// </summary>
    public void PreResumeGame()
    {
        PreStartGame();
    }

    // 게임 시작 인터페이스
    public void StartGame()
    {
        // These common calls are unguarded, so PreStartGame must have populated the references and
        // uiEffectStringPopupManager must be assigned in the inspector.
        uiMenuButtonGUI.OpenWindow();
        uiEffectStringPopupManager.StartGame();
        uiTurnTableGUI.StartGame();
        uiPauseGUI.StartGame();
        uiBattleInfoGUI.StartGame();
        uiMenuButtonGUI.StartGame();

        // Chooses which side widgets start per stage type. Defense uses the stage table and most
        // other single-player stages use the score table. TicketDungeon starts neither table here,
        // and the PVP panel starts for ArcadeDungeon, DimensionBreak and the default case.
        switch (GameStage.instance.stageType)
        {
            case GameStageType.Naked:
            case GameStageType.Awaken:
            case GameStageType.Bastard:
            case GameStageType.OwnerDungeon:
            case GameStageType.Story:
                {
                    uiLordSkillGUI.StartGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.StartGame();
                    uiScoreTableGUI.StartGame();

                    if (uiBossHUD != null)
                    {
                        // The boss HUD may already exist if BossHUDCreate ran before the game
                        // started; it is then reset with PlayRealHP(false) and shown.
                        uiBossHUD.PlayRealHP(false);
                        uiBossHUD.OpenWindow();
                    }
                    break;
                }

            case GameStageType.Defense:
                {
                    uiLordSkillGUI.StartGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.StartGame();
                    uiStageTableGUI.StartGame();

                    if (uiBossHUD != null)
                    {
                        uiBossHUD.PlayRealHP(false);
                        uiBossHUD.OpenWindow();
                    }
                    break;
                }

            case GameStageType.DefenseNormal:
                {
                    uiLordSkillGUI.StartGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.StartGame();
                    uiScoreTableGUI.StartGame();

                    if (uiBossHUD != null)
                    {
                        uiBossHUD.PlayRealHP(false);
                        uiBossHUD.OpenWindow();
                    }
                    break;
                }

            case GameStageType.GuildRaidDungeon:
                {
                    // 튜토리얼 시나리오 체크
                    TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.RaidGuildSkill, -1);

                    uiLordSkillGUI.StartGame();

                    if (uiGuildRaidScoreGUI != null)
                        uiGuildRaidScoreGUI.OpenWindow();

                    // Resets the raid score display through the battle manager's score manager
                    // right after the raid panel opens.
                    BattleManager.instance.raidScoreManager.OnUpdateScoreInit();

                    break;
                }
            case GameStageType.ArcadeDungeon:
                {
                    if (uiPVPVSInfoGUI != null)
                    {
                        uiPVPVSInfoGUI.StartGame();
                    }
                    break;
                }

            case GameStageType.WorldBoss:
                {
                    if (uiCrystalSkillGUI != null)
                    {
                        uiCrystalSkillGUI.StartGame();
                    }

                    // 닫히는 곳이 하나가 아니기 때문에 새로 생성된 WorldBossRaidScoreGUI 에서 WorldBossShipHUD 를 받아오나 바로 ON시킨다.
                    if (uiWorldBossShipHUD != null)
                    {
                        uiWorldBossShipHUD.gameObject.SetActive(true);
                    }

                    // World boss score initialisation goes through WorldBossRaidManager rather
                    // than BattleManager, and only when the panel reference exists.
                    if( uiWorldBossRaidScoreGUI != null )
                    {
                        uiWorldBossRaidScoreGUI.OpenWindow();

                        WorldBossRaidManager.instance.raidScoreManager.OnUpdateScoreInit();
                    }

                    break;
                }

            case GameStageType.TicketDungeon:
                {
                    uiLordSkillGUI.StartGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.StartGame();

                    if (uiBossHUD != null)
                    {
                        uiBossHUD.PlayRealHP(false);
                        uiBossHUD.OpenWindow();
                    }
                    break;
                }

            case GameStageType.TowerOfGodEventDungeon:
                {
                    uiLordSkillGUI.StartGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.StartGame();
                    uiScoreTableGUI.StartGame();

                    if (uiBossHUD != null)
                    {
                        uiBossHUD.PlayRealHP(false);
                        uiBossHUD.OpenWindow();
                    }
                    break;
                }

            case GameStageType.DimensionBreak:
                {
                    uiLordSkillGUI.StartGame();
                    if (uiPVPVSInfoGUI != null)
                    {
                        uiPVPVSInfoGUI.StartGame();
                    }
                    break;
                }

            default:
                {
                    if (uiPVPVSInfoGUI != null)
                    {
                        uiPVPVSInfoGUI.StartGame();
                    }
                    break;
                }
        }


        // Tutorial triggers run after all widgets have started. For Naked and
        // TowerOfGodEventDungeon, the lord skill tutorial is requested only if the mercenary one
        // was not started, because a true result returns at once. Other stages trigger the defense
        // tutorial for one fixed dungeon id.
        switch (GameStage.instance.stageType)
        {
            case GameStageType.Naked:
			case GameStageType.TowerOfGodEventDungeon:
                {
                    if (TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.UseMercenary, -1)) return;
                    if (TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.UseLordSkill, -1)) return;
                }
                break;

            default:
                {
                    if (DungeonManager.instance.curDungeonId == 4329504)
                        if (TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.DefenseStart, -1)) return;
                }
                break;
        }
    }

    /// <summary>
    /// Reads the dungeon UI option and applies it as a Y rotation: DungeonUIMode.Right gives
    /// Euler(0,180,0), any other value gives identity, and the sub-windows then realign their own
    /// parts.
    /// </summary>
    public void ChangeUIMode()
    {
        DungeonUIMode curDungeonUIMode = (DungeonUIMode)GameConfig.instance.optionDungeonUI;
        if (curDungeonUIMode == DungeonUIMode.Right)
        {
            uiGameUIModeParent.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else
        {
            uiGameUIModeParent.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        uiActionButtonGUI.ChangeUIMode();
        uiMenuButtonGUI.ChangeUIMode();
        uiLordSkillGUI.ChangeUIMode();

        if( uiCrystalSkillGUI != null )
        {
            uiCrystalSkillGUI.ChangeUIMode();
        }

        // Defense realigns the stage table and every other stage type realigns the score table,
        // matching the tables StartGame uses.
        if (GameStage.instance.stageType == GameStageType.Defense)
            uiStageTableGUI.ChangeUIMode();
        else
            uiScoreTableGUI.ChangeUIMode();

        uiTurnTableGUI.ChangeUIMode();
        if (uiFriendChangeGUI != null)
            uiFriendChangeGUI.ChangeUIMode();
        uiBattleInfoGUI.ChangeUIMode();
        uiStrategyInfoGUI.ChangeUIMode();
        uiSkillInfo.ChangeUIMode();
    }

    // 게임 종료를 되었을 때 경우에는 불필요한 GUI들도 많으니 명시적으로 GUI들을 닫고, 관계된 UI에 대한 정리를 해줘야 한다.
    public void EndGame()
    {
        // Combined flag mask; PartGUIActive tests each bit on its own, so a single call hides all
        // of these widgets.
        GameGUIType gameGUIEnd = GameGUIType.TurnTable | GameGUIType.MenuButton | GameGUIType.TeamStauts
                                | GameGUIType.BattleInfo | GameGUIType.StrategyInfo | GameGUIType.CoopPlay
                                | GameGUIType.SkillTileOccupy | GameGUIType.ActionButton
                                | GameGUIType.LordSkillIcon | GameGUIType.FriendTagIcon | GameGUIType.ScoreTable;

        PartGUIActive(gameGUIEnd, false, false);

        GUIManager.instance.CloseWindow(WindowType.Chatting);

        // Ends the stage-specific widgets that StartGame started for the same stage type before
        // the common close-down below.
        switch (GameStage.instance.stageType)
        {
            case GameStageType.Naked:
            case GameStageType.TowerOfGodEventDungeon:
            case GameStageType.Awaken:
            case GameStageType.Bastard:
            case GameStageType.OwnerDungeon:
            case GameStageType.Story:
            case GameStageType.DefenseNormal:
                {
                    if (uiLordSkillGUI != null)
                        uiLordSkillGUI.EndGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.EndGame();
                    if (uiScoreTableGUI != null)
                        uiScoreTableGUI.EndGame();
                    if (uiBossHUD != null)
                        uiBossHUD.CloseWindow();
                }
                break;

            case GameStageType.Defense:
                {
                    if (uiLordSkillGUI != null)
                        uiLordSkillGUI.EndGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.EndGame();
                    if (uiStageTableGUI != null)
                        uiStageTableGUI.EndGame();
                    if (uiBossHUD != null)
                        uiBossHUD.CloseWindow();
                }
                break;

            case GameStageType.GuildRaidDungeon:
                {
                    if (uiLordSkillGUI != null)
                        uiLordSkillGUI.EndGame();

                    if (uiGuildRaidScoreGUI != null)
                        uiGuildRaidScoreGUI.CloseWindow();
                }
                break;
            case GameStageType.ArcadeDungeon:
                {
                    if (uiPVPVSInfoGUI != null)
                    {
                        uiPVPVSInfoGUI.EndGame();
                    }
                    break;
                }
            case GameStageType.WorldBoss:
                {
                    if (uiCrystalSkillGUI != null)
                    {
                        uiCrystalSkillGUI.EndGame();
                    }

                    // 해당 UI 는 종료되지 않습니다. (Pool 이 아니라서 캐시만 갱신하고, 덮어씌우면 됩니다.)
                    if (uiWorldBossRaidScoreGUI != null)
                    {
                        uiWorldBossRaidScoreGUI.CloseWindow();
                    }
                    break;
                }

            case GameStageType.TicketDungeon:
                {
                    if (uiLordSkillGUI != null)
                        uiLordSkillGUI.EndGame();
                    if (uiFriendChangeGUI != null)
                        uiFriendChangeGUI.EndGame();
                    if (uiScoreTableGUI != null)
                        uiScoreTableGUI.EndGame();
                    if (uiBossHUD != null)
                        uiBossHUD.CloseWindow();
                }
                break;

            case GameStageType.DimensionBreak:
                {
                    if (uiPVPVSInfoGUI != null)
                    {
                        uiPVPVSInfoGUI.EndGame();
                    }


                    if (GameStage.instance.stageType == GameStageType.DimensionBreak)
                    {
                        if (uiLordSkillGUI != null)
                            uiLordSkillGUI.EndGame();
                    }
                    break;
                }


            default:
                {
                    if (uiPVPVSInfoGUI != null)
                    {
                        uiPVPVSInfoGUI.EndGame();
                    }


                    break;
                }
        }


        // isBuffIconDetail is not reset here; PreStartGame resets it on the next start.
        isShowPopup = false;
        isShowCharacterDetailPopup = false;

        if (uiTurnTableGUI != null)
            uiTurnTableGUI.EndGame();
        if (uiEffectStringPopupManager != null)
            uiEffectStringPopupManager.EndGame();

        // 모든 게임내 인게임 UI를 Close 시키기
        if (uiMenuButtonGUI != null)
        {
            // Unsubscribing before CloseWindow keeps a late menu event from opening the pause GUI
            // after the game has ended.
            uiMenuButtonGUI.OnMenuPopupEvent -= OnMenuPopup;
            uiMenuButtonGUI.EndGame();
            uiMenuButtonGUI.CloseWindow();
        }
        if (uiPauseGUI != null)
            uiPauseGUI.CloseWindow();
        if (uiCharacterDetailPopup != null)
        {
            uiCharacterDetailPopup.OnCloseDetailPopupEvent -= OnCloseCharacterDetailPopup;
            uiCharacterDetailPopup.CloseWindow();
        }
        if (uiActionButtonGUI != null)
            uiActionButtonGUI.CloseWindow();
        if (uiLordSkillGUI != null)
            uiLordSkillGUI.CloseWindow();

        if (uiFriendChangeGUI != null)
            uiFriendChangeGUI.CloseWindow();

        if (uiTurnTableGUI != null)
            uiTurnTableGUI.CloseWindow();
        if (uiBattleInfoGUI != null)
            uiBattleInfoGUI.CloseWindow();
        if (uiStrategyInfoGUI != null)
            uiStrategyInfoGUI.CloseWindow();
        if (uiSkillInfo != null)
            uiSkillInfo.CloseWindow();
        if (uiCoopPlay != null)
            uiCoopPlay.CloseWindow();
        if (uiScoreTableGUI != null)
            uiScoreTableGUI.CloseWindow();
        if (uiStageTableGUI != null)
            uiStageTableGUI.CloseWindow();
        if (uiSkillTileOccupy != null)
            uiSkillTileOccupy.CloseWindow();
        if (uiLordSkilltitle != null)
            uiLordSkilltitle.CloseWindow();
        if (uiCrystalSkillGUI != null)
            uiCrystalSkillGUI.CloseWindow();
        // The uiDestinationMark property reloads the prefab whenever its cached reference compares
        // equal to null, which includes a destroyed object.
        AllDestoryUIPrefab();
    }
    #endregion

    #region - UI About Camp or Character cycle -
    // 캠프 턴이 시작할 때의 UI
	public void StartCampTurn(GameCampType campType, Camp currentCamp)
	{
		if( campType == GameCampType.System0 || campType == GameCampType.MapObject)
			return;

		currentCampType = campType;

		// TimeScale UI를 가시화 시킨 직후에 넣어야지 타임 스케일을 갱신한 다음 정상적인 값을 표기한다.
		uiMenuButtonGUI.UpdateTimeScale();

        if (GameStage.instance.IsShowCampTurnDungeon())
        {
            WidgetGUIPrefabs widget = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
            TurnMessageGUI turnMessagePrefab = widget.turnMessagePrefab;

            // Creates a new banner each call and overwrites the previous reference; OnMenuPopup
            // destroys the one currently referenced.
            uiTurnMessage = Instantiate(turnMessagePrefab) as TurnMessageGUI;
            UtilFunc.SetTransform(uiTurnMessage.gameObject, gameObject.transform, turnMessagePrefab.transform);
            uiTurnMessage.transform.localPosition = Vector3.zero;

            uiTurnMessage.SetShowMessage(campType);
        }
	}

    // 캠프 턴이 종료될 때의 UI
	public void EndCampTurn(GameCampType campType)
	{
		GameStage.instance.UpdateHudBuffIconAllCharacters();
	}

    // 캐릭터 턴이 시작될 때의 UI, GUIBase :: Start()에서 처리
    public void StartTurn()
    {
        OpenWindow();

        if (GameStage.instance.stageType == GameStageType.GuildRaidDungeon)
        {
            uiGuildRaidScoreGUI.StartTurn();
        }
        else
        {
            if (GameStage.instance.stageType == GameStageType.Defense)
                uiStageTableGUI.StartTurn();
            else
                uiScoreTableGUI.StartTurn();
        }

        if (isFirstStartTurnForUI)
        {
            GameGUIType startGameType =
                GameGUIType.TurnTable
                | GameGUIType.MenuButton;


            if (GameStage.instance.stageType == GameStageType.GuildRaidDungeon)
            {
                startGameType |= GameGUIType.LordSkillIcon;
            }
            if (GameStage.instance.stageType == GameStageType.WorldBoss)
            {
                startGameType |= GameGUIType.LordSkillIcon;
            }

            PartGUIActive(startGameType, true);

            // 레이드는 해당 턴에 꺼준다.
            if (GameStage.instance.stageType != GameStageType.GuildRaidDungeon
                && GameStage.instance.stageType != GameStageType.WorldBoss)
            {
                // Other stage types show the lord skill panel through its own ShowEntireGUI
                // instead of the LordSkillIcon flag.
                uiLordSkillGUI.ShowEntireGUI();
            }
            bool isNewFunctionDungeon = (GameStage.instance.stageType == GameStageType.NightMare || MonsterFirstTurnManager.instance.IsNoLordSkillTypeDungion(DungeonManager.instance.curDungeonId));

            //던전별 GUI처리


            if (isNewFunctionDungeon)
            {
                // Runs after the enabling above, so for these dungeons the lord skill icon ends up
                // hidden, forced even before the game reports started.
                PartGUIActive(GameGUIType.LordSkillIcon, false, false);
            }

            if (GameStage.instance.stageType == GameStageType.NightMare)
            {
                PartGUIActive(GameGUIType.FriendTagIcon, false, false);
            }

            if (GameStage.instance.stageType == GameStageType.TicketDungeon)
            {
                PartGUIActive(GameGUIType.ScoreTable, false, false);
            }



            isFirstStartTurnForUI = false;
        }

        // Strategy info is hidden at every turn start; ShowUIAsCastTarget drives it while a target
        // is chosen.
        PartGUIActive(GameGUIType.StrategyInfo, false);
        uiCoopPlay.StartTurn();


        // Marks the current and next actor in the PVP panel, and is skipped when no member is
        // acting.
        if (uiPVPVSInfoGUI != null && GameStage.instance.currentMember != null)
        {
            uiPVPVSInfoGUI.UpdateCreatureIconAsInTurn(GameStage.instance.currentMember.instanceID, GameStage.instance.GetNextTurnCharacterInstanceId());
        }
    }

    // 캐릭터가 스킬을 클릭하고 무빙턴이 진행 될 경우에 호출 하는 함수.
    public void EndTurn()
    {
        GameGUIType gameGUIEnd = GameGUIType.StrategyInfo;
        PartGUIActive(gameGUIEnd, false);

        GameStage.instance.HideHudIconOnAllCharacters();

        if (currentCampType == GameCampType.User)
        {
            uiCoopPlay.PlayExitTween();
        }


        if( uiSkillTileOccupy != null && uiSkillTileOccupy.gameObject.activeSelf )
            uiSkillTileOccupy.HideSkillTileOccupy();

        if (uiPVPVSInfoGUI != null)
        {
            uiPVPVSInfoGUI.UpdateCreatureIconAsInTurn(-1, GameStage.instance.GetNextTurnCharacterInstanceId());
        }

        castHudGUI = null;
    }

    // 턴이 회수 될 경우에 대한 UI 정리 함수
    public void ClearTurn()
    {
        GameStage.instance.HideHudIconOnAllCharacters();
    }
    #endregion

    #region - UI About Battle -
    // 배틀과 관련된 UI 컨트롤
    public void UIAsBattle()
    {
        GameStage.instance.HideHudIconOnAllCharacters();
        uiActionButtonGUI.HidePortalButton();
    }

    /// <summary>
    /// The coop battle animation plays only during the user camp's turn.
    /// </summary>
    public void PlayCoopWithBattle()
    {
        if (currentCampType == GameCampType.User)
        {
            uiCoopPlay.StartBattle();
        }
    }

    /// <summary>
    /// Closes the coop widget first and then deactivates the whole mode parent. ShowUIMenuAsBattle
    /// reactivates the parent but does not reopen the coop widget.
    /// </summary>
    public void HideUIMenuAsBattle()
    {
        GameGUIType hideGameGUIType = GameGUIType.CoopPlay;

        PartGUIActive(hideGameGUIType, false);

        uiGameUIModeParent.gameObject.SetActive(false);
    }

    public void ShowUIMenuAsBattle()
    {
        uiGameUIModeParent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Forwards a hit frame to the coop tween with its data id and critical flag, during user turns
    /// only.
    /// </summary>
    public void ShowUIAsHITFrame(int dataID, bool isCritical)
    {
        if (currentCampType == GameCampType.User)
        {
            uiCoopPlay.PlayHitTween(dataID, isCritical);
        }
    }
    /// <summary>
    /// After battle, HUD icons are cleared only when a Player is acting, all HUDs are shown again
    /// and the boss HUD is told to finish via PlayRealHP(true).
    /// </summary>
    public void ShowUIAsBattle()
    {
        if (GameStage.instance.currentMember != null
            && GameStage.instance.currentMember.characterType == CharacterType.Player)
        {
            GameStage.instance.HideHudIconOnAllCharacters();
        }

        BaseHUDGUI.ToggleAllHud(true);

        BossHUDFinish();

        FinishWorldBossShipHUD();
    }
    #endregion

    #region - UI About Action -
    /// <summary>
    /// Entering a move action hides the menu and action buttons and HUD icons, then fills battle
    /// info from the current member.
    /// </summary>
    public void ShowUIAsMoveAction()
    {
        Character character = GameStage.instance.currentMember;

        GameGUIType gameGUIType = GameGUIType.MenuButton | GameGUIType.ActionButton;
        PartGUIActive(gameGUIType, false);

        GameStage.instance.HideHudIconOnAllCharacters();
        // MoveAction 들어가면서 BattleInfo도 먼저 켜주기
        uiBattleInfoGUI.UpdateBattleInfo(character);
    }

    /// <summary>
    /// After movement, resets skill buttons and describes the tile stepped on. A skill tile owned
    /// by another camp shows its skill name in the localized ThisIsSkillTile format, and a tile
    /// with a map item shows the item's name. Sub-mission limits can suppress either popup, and a
    /// dropped-out or missing member stops early.
    /// </summary>
    public void ShowUIAsMovingEnd()
    {
        Character character = GameStage.instance.currentMember;

        if (character == null)
            return;

        if (character.DropOut)
        {
            return;
        }

        uiActionButtonGUI.ResetSkillButton();

        GameMapTile tile = character.assets.tile;

        // 옵션 UI을 갱신할 때, 무빙이 끝나면 타일을 밟았다는 정보를 표시하기 위함.
        if (tile.forOccupation)
        {
            if (character.IsLimitActionBySubMission(MISSIONTYPE.ARRIVAL_SKILLTILE_NOBODY))
                return;

            // A skill tile already held by the acting camp shows nothing; the popup appears only
            // for tiles owned by another camp type.
            if (tile.occupyType != GameStage.instance.currentCamp.campType)
            {
                Skill skill = tile.castskill;
                if (skill != null)
                {
                    string title = string.Format(StringTableManager.GetString(UIText.ThisIsSkillTile), skill.data.skillName);
                    // 뭐 작업인지 설명
                    ShowSkillTileOccupy(title, StringTableManager.GetString(UIText.SkillTileHelper), character is Player, false);
                }
                else
                {
                    UnityDebugger.Debugger.LogWarning("Skill is Null...");
                }
            }
        }
        else if (tile.mapItem != null)
        {
            if (character.IsLimitActionBySubMission(MISSIONTYPE.COLLECTED_NOITEM))
                return;

            ShowSkillTileOccupy(tile.mapItem.odata.objectName, StringTableManager.GetString(UIText.ItemTileHelper), character is Player, false);
        }
    }

    /// <summary>
    /// The SkillTileOccupy flag makes PartGUIActive close that popup whatever the active argument
    /// is.
    /// </summary>
    public void ShowUIAsMoving()
    {
        GameGUIType gameGUIType = GameGUIType.SkillTileOccupy;
        PartGUIActive(gameGUIType, false);
    }


    /// <summary>
    /// Brings back the action buttons and their initial state when a turn resumes.
    /// </summary>
    public void ResumeStartTurn()
    {
        GameGUIType gameGUIType = GameGUIType.ActionButton;
        PartGUIActive(gameGUIType, true);

        uiActionButtonGUI.InitButtonState();
    }
    #endregion

    #region - UI About Target or Strategy -
    /// <summary>
    /// Hides battle info and action buttons, clears HUD icons, then refills battle info for the
    /// targeted character.
    /// </summary>
    public void ShowUIAsTargetOn(Character character)
    {
        GameGUIType gameGUIType = GameGUIType.BattleInfo | GameGUIType.ActionButton;
        PartGUIActive(gameGUIType, false);

        GameStage.instance.HideHudIconOnAllCharacters();
        // TargetOn 들어가면서 BattleInfo도 먼저 켜주기
        uiBattleInfoGUI.UpdateBattleInfo(character);
    }

    /// <summary>
    /// Fills battle info from the caster and strategy info from the caster and target pair. For
    /// player-controlled caster types the camp's coop icons are shown, and a live target's HUD
    /// shows an attack icon and is remembered in castHudGUI so it can be cleared later.
    /// </summary>
    public void ShowUIAsCastTarget(Character caster, Character target)
    {
        GameGUIType gameGUIType = GameGUIType.BattleInfo | GameGUIType.StrategyInfo | GameGUIType.ActionButton;
        PartGUIActive(gameGUIType, false);

        uiBattleInfoGUI.UpdateBattleInfo(caster);
        uiStrategyInfoGUI.UpdateBattleInfo(caster, target);

        if (caster.characterType == CharacterType.Player || caster.characterType == CharacterType.TutorialPlayer || caster.characterType == CharacterType.NightmareNPCPlayer)
        {
            caster.camp.ShowCoopIconInCamp(caster, target);
            if (target != null && !target.DropOut)
            {
                castHudGUI = target.assets.hud;
                castHudGUI.ShowAttackIcon(true);
            }
        }
    }

    /// <summary>
    /// Turns the remembered target's attack icon off and forgets it; a second call does nothing
    /// because the reference is null.
    /// </summary>
    public void HideCastTrargetHudUsingPortal()
    {
        // 포탈 사용시는 크래스트 대상에 대한 사용 표시를 비껴간다.
        if (castHudGUI != null)
        {
            castHudGUI.ShowAttackIcon(false);
            castHudGUI = null;
        }
    }
    #endregion

    //시간 체크(시간 제한 던전일 경우)
    public void ChangeTurnCount(byte turn)
    {
        turn += 1;
        uiTurnTableGUI.ChangeTurn(turn);

        // Defense advances the stage table; every other stage type advances the score table.
        if (GameStage.instance.stageType == GameStageType.Defense)
            uiStageTableGUI.ChangeTurn();
        else
            uiScoreTableGUI.ChangeTurn();

        if (GameStage.instance.maxTurnNo - turn < 3)
        {
            uiTurnNoticeGUI.ShowTurnNotice(GameStage.instance.maxTurnNo - turn + 1);
        }
    }

    /// <summary>
    /// Besides switching auto-play off, cancels any lord, crystal or friend skill that was queued,
    /// so none of them fires after the player's camp is gone.
    /// </summary>
    public void ResetUIAsPlayerCampAnhilated()
    {
        // 주공까지 죽었을 경우에 옵토 플레이 버튼 내리기
        GameConfig.instance.SetAutoPlay(false);

        if (uiLordSkillGUI != null)
            uiLordSkillGUI.CancelReservedLordSkill();

        if (uiCrystalSkillGUI != null)
            uiCrystalSkillGUI.CancelReservedCrystalSkill();

        if (uiFriendChangeGUI != null)
            uiFriendChangeGUI.CancelReservedLordSkill();
    }

    /// <summary>
    /// 원하는 GUI만 On/Off 시키기
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="active"></param>
    public void PartGUIActive(GameGUIType kind, bool active, bool isForce = false)
    {
        if (!GameStage.instance.isStartGame && !isForce)
            return;

        if ((kind & GameGUIType.TurnTable) != GameGUIType.None)
            uiTurnTableGUI.gameObject.SetActive(active);

        if ((kind & GameGUIType.MenuButton) != GameGUIType.None)
            uiMenuButtonGUI.gameObject.SetActive(active);
        if ((kind & GameGUIType.SkillInfo) != GameGUIType.None)
            uiSkillInfo.HideSkillInfo();
        if ((kind & GameGUIType.BattleInfo) != GameGUIType.None)
            uiBattleInfoGUI.gameObject.SetActive(active);

        if ((kind & GameGUIType.StrategyInfo) != GameGUIType.None)
            uiStrategyInfoGUI.gameObject.SetActive(active);
        if ((kind & GameGUIType.CoopPlay) != GameGUIType.None)
        {
            if (active)
                uiCoopPlay.OpenWindow();
            else
                uiCoopPlay.CloseWindow();
        }
        if ((kind & GameGUIType.SkillTileOccupy) != GameGUIType.None)
            uiSkillTileOccupy.CloseWindow();

        if ((kind & GameGUIType.ActionButton) != GameGUIType.None)
            uiActionButtonGUI.gameObject.SetActive(active);
        if ((kind & GameGUIType.LordSkillIcon) != GameGUIType.None)
        {
            SetLordSkillUI(active);
        }

        if ((kind & GameGUIType.FriendTagIcon) != GameGUIType.None)
            SetTagIcon(active);

        if ((kind & GameGUIType.ScoreTable) != GameGUIType.None)
            SetScoreTable(active);

        if ((kind & GameGUIType.PVPInfo) != GameGUIType.None)
        {
            if (uiPVPVSInfoGUI != null)
                uiPVPVSInfoGUI.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Score-table dungeons toggle only the score table, and stage-table dungeons only the stage
    /// table. Stages with neither get both switched off even when active is true.
    /// </summary>
    private void SetScoreTable(bool active)
    {
        if (GameStage.instance.IsShowScoreTableDungeon())
        {
            uiScoreTableGUI.gameObject.SetActive(active);
        }
        else if (GameStage.instance.IsShowStageTableDungeon())
        {
            uiStageTableGUI.gameObject.SetActive(active);
        }
        else
        {
            uiStageTableGUI.gameObject.SetActive(false);
            uiScoreTableGUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The friend tag icon can be shown only while the tag manager holds mercenary creature data;
    /// otherwise it is switched off regardless of active.
    /// </summary>
    private void SetTagIcon(bool active)
    {
        // 태그 매니져 활성화 여부확인
        if (BattleManager.instance.tagManager.mercenaryCreatureData != null)
        {
            if (uiFriendChangeGUI != null)
                uiFriendChangeGUI.gameObject.SetActive(active);
        }
        else
        {
            if (uiFriendChangeGUI != null)
                uiFriendChangeGUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lord-skill and guild-skill dungeons share uiLordSkillGUI, each gated by its own manager.
    /// Crystal-skill dungeons toggle uiCrystalSkillGUI, and the remaining stages hide both. In each
    /// gated case a disabled skill hides the widget even when active is true.
    /// </summary>
    private void SetLordSkillUI(bool active)
    {
        if (GameStage.instance.IsLordSkillDungeon())
        {
            if (LordActiveSkillManager.instance.IsEnableLordSkill())
            {
                uiLordSkillGUI.gameObject.SetActive(active);
            }
            else
            {
                uiLordSkillGUI.gameObject.SetActive(false);
            }
        }
        else if (GameStage.instance.IsGuildSkillDungeon())
        {
            if (GuildSkillManager.instance.IsEnableGuildSkill())
            {
                uiLordSkillGUI.gameObject.SetActive(active);
            }
            else
            {
                uiLordSkillGUI.gameObject.SetActive(false);
            }
        }
        else if (GameStage.instance.IsCrystalSkillDungeon())
        {
            if (uiCrystalSkillGUI != null)
            {
                if (CrystalSkillManager.instance.IsEnableCrystalSkill())
                {
                    uiCrystalSkillGUI.gameObject.SetActive(active);
                }
                else
                {
                    uiCrystalSkillGUI.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            uiLordSkillGUI.gameObject.SetActive(false);

            if (uiCrystalSkillGUI != null)
            {
                uiCrystalSkillGUI.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Releases the lazily created destination mark, if one has been built.
    /// </summary>
    private void AllDestoryUIPrefab()
    {
        if (_uiDestinationMark != null)
            UtilFunc.Destroy(_uiDestinationMark.gameObject);
    }

    /// <summary>
    /// Expects PreResumeGame to have rebuilt references; StartGame restarts sub-windows, then
    /// RefreshGUI redraws turn and score.
    /// </summary>
    public void ResumeGame()
    {
        StartGame();
        RefreshGUI();
    }

    private void RefreshGUI()
    {
        // The explicit byte cast keeps the low eight bits, so turn 256 is passed as 0, and
        // ChangeTurnCount then adds one for display.
        ChangeTurnCount((byte)GameStage.instance.currentTurnNo);

        // The score table is refreshed through EventGenerator with the full total rather than a
        // delta.
        EventGenerator.instance.UpdateScoreTable(ScoreTableType.Score, ScoreManager.instance.totalScore);
        GameStage.instance.UpdateHudBuffIconAllCharacters();
    }

    #region Skill In UI
    /// <summary>
    /// Shows the number as text, e.g. -30 becomes "-30"; the effectString argument is not part of
    /// the shown text.
    /// </summary>
    public void ShowHUDTextForStat(Character owner, int value, string effectString, HudTextType textType, bool isDirectly)
    {
        string textValue = value.ToString();

        DoShowHUDText(owner, textValue, textType, isDirectly);
    }

    public void ShowHUDTextForEffectPhysical(Character owner, string effectString, HudTextType textType, bool isDirectly)
    {
        // The literal "-1" is treated like an empty string: nothing is shown.
        if (string.IsNullOrEmpty(effectString) || effectString.Equals("-1"))
            return;

        DoShowHUDText(owner, effectString, textType, isDirectly);
    }

    /// <summary>
    /// Skips missing owners, owners without a HUD and dropped-out owners. The shared prefab entry
    /// for this text type is stamped with the type before the owner's HUD adds a line from it.
    /// </summary>
    private void DoShowHUDText(Character owner, string textValue, HudTextType textType, bool isDirectly)
    {
        if (owner == null || owner.assets.hud == null)
            return;

        if (owner.DropOut)
        {
            return;
        }

        uiHudTextPrefabs[(int)textType].type = textType;

        owner.assets.hud.HudTextAdd(uiHudTextPrefabs[(int)textType], textValue, isDirectly, 0);
    }

    public void ShowSystemMessageOnHUD(string message)
    {
        // The same message is not queued twice; otherwise earlier system text is cleared so at
        // most one message from this call is on screen.
        if (uiHudTextPrefabs.isContainStringInHudText((int)HudTextType.SystemMessage, message))
            return;

        uiHudTextPrefabs[(int)HudTextType.SystemMessage].AllDelete();
        uiHudTextPrefabs[(int)HudTextType.SystemMessage].Add(message, uiHudTextPrefabs[(int)HudTextType.SystemMessage]);
    }

    /// <summary>
    /// Delayed variant started as a coroutine on this component; it stops if this GameObject is
    /// deactivated before the delay ends.
    /// </summary>
    public void ShowSystemMessageOnHUD(string message, float delaystartTime)
    {
        StartCoroutine(ShoMessageOnHUD(message, delaystartTime));
    }

    /// <summary>
    /// Unlike the immediate overload, it does not check for a duplicate message after the wait.
    /// WaitForSeconds follows Time.timeScale.
    /// </summary>
    IEnumerator ShoMessageOnHUD(string message, float delaystartTime)
    {
        // 시간 딜레이 하고, 보여주기 위함.
        yield return new WaitForSeconds(delaystartTime);

        uiHudTextPrefabs[(int)HudTextType.SystemMessage].AllDelete();
        uiHudTextPrefabs[(int)HudTextType.SystemMessage].Add(message, uiHudTextPrefabs[(int)HudTextType.SystemMessage]);
    }

    #endregion

    #region Tile In UI
    /// <summary>
    /// There is one mark instance, so marking a new destination moves it from the old tile; it
    /// restarts its animation at frame 0 and plays the target sound. Other mark types are ignored.
    /// </summary>
    public void ShowTileMark(GameMapTile tile, GUITileMarkType markType)
    {
        if (tile == null)
            return;

        switch (markType)
        {
            case GUITileMarkType.Destination:
                uiDestinationMark.gameObject.SetActive(true);
                uiDestinationMark.PlayFromFrame(0);
                tile.AttachGUITileMark(uiDestinationMark.gameObject);
                SoundManager.PlaySFX(UISoundType.TileTarget, this.gameObject);
                break;
            default:
                break;
        }
    }

    public void HideTileMark(GameMapTile tile, GUITileMarkType markType)
    {
        switch (markType)
        {
            case GUITileMarkType.Destination:
                // Reparenting back under this object takes the mark out of the tile's hierarchy;
                // the tile argument is not used.
                uiDestinationMark.gameObject.SetActive(false);
                uiDestinationMark.transform.parent = this.transform;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// isShow false closes the popup and ignores the text arguments.
    /// </summary>
    public void ShowSkillTileOccupy(string title, string desc, bool isPlayer, bool isApply, bool isShow = true)
    {
        if (isShow)
            uiSkillTileOccupy.ShowSkillTileOccupy(title, desc, isPlayer, isApply);
        else
            uiSkillTileOccupy.CloseWindow();
    }

    public void ShowLordSkillTitle(string name)
    {
        uiLordSkilltitle.ShowLordSkillTitle(name);
    }
    #endregion

    #region Event
    /// <summary>
    /// Creates the boss HUD under this transform on first use and then binds it to the given owner;
    /// if creation fails the call does nothing.
    /// </summary>
    public void BossHUDCreate(Character owner)
    {
        if (uiBossHUD == null)
        {
            uiBossHUD = GUIManager.instance.CreateGUI<BossHUDGUI>(WindowType.BossHUD, transform);
        }

        if (uiBossHUD == null)
            return;

        uiBossHUD.CreateHUD(owner);
    }

    public void BossHUDUpdateBuff()
    {
        if (uiBossHUD == null)
            return;

        uiBossHUD.UpdateStatusEffect();
    }

    public void BossHUDFinish()
    {
        if (uiBossHUD == null)
            return;

        uiBossHUD.PlayRealHP(true);
    }

    /// <summary>
    /// The ship HUD lives on the world boss score GUI, so that GUI is created through a GUI event
    /// when missing and fetched again before the component lookup. If still nothing is found, the
    /// owner is not bound.
    /// </summary>
    public void CreateWorldBossShipHUD( Character owner )
    {
        if( uiWorldBossShipHUD == null )
        {
            // WorldBossShipHUDGUI 는 WorldBossRaidHUD 에 포함되어 있으므로, 찾아서 가져옵니다.
            if (uiWorldBossRaidScoreGUI == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossRaidScoreGUI);
                uiWorldBossRaidScoreGUI = GUIManager.instance.GetWindow(WindowType.WorldBossRaidScoreGUI) as WorldBossRaidScoreGUI;
            }

            if (uiWorldBossRaidScoreGUI != null)
            {
                uiWorldBossShipHUD = uiWorldBossRaidScoreGUI.GetComponent<WorldBossShipHUDGUI>();
            }
        }

        if( uiWorldBossShipHUD == null )
            return;
        
        uiWorldBossShipHUD.CreateHUD( owner );
    }

    public void FinishWorldBossShipHUD()
    {
        if( uiWorldBossShipHUD == null )
            return;
    }

    // EffectString들 Popup처리
    public void AddBuffTitle(bool isBuff, string effectString, int effectID, Character castee)
    {
        if (string.IsNullOrEmpty(effectString) || effectString.Equals("-1"))
            return;

        if (uiEffectStringPopupManager != null)
            uiEffectStringPopupManager.AddPopup(effectString, isBuff, effectID, castee);
    }
    #endregion

    #region - Map Object UI -
    // special dungeon process
    public void MapObjectHud(bool isShow)
    {
        if (GameStage.instance == null)
            return;

        if (GameStage.instance.allCamps == null || GameStage.instance.allCamps.Count <= 0)
            return;

        Camp mapCamp = GameStage.instance.mapobjCamp;

        if (isShow)
            foreach (Character cha in mapCamp)
            {
                cha.assets.hud.ShowHud();
            }
        else
            foreach (Character cha in mapCamp)
            {
                cha.assets.hud.HideHud();
            }
    }
    #endregion
    #region - UI Button Target -

    #region - MenuButton Button -
    /// <summary>
    /// Runs when the menu button raises its popup event. It opens the pause GUI and clears the
    /// touch effects, turn info, notices and the effect-string popup so nothing transient stays
    /// above the pause screen, then destroys any turn banner.
    /// </summary>
    private void OnMenuPopup()
    {
        uiPauseGUI.OpenWindow();

        GUIManager.instance.touchEffectManager.RemoveAllEffect();

        if (GameStage.instance.stageType == GameStageType.Defense)
            uiStageTableGUI.CloseTurnInfo();
        else
            uiScoreTableGUI.CloseTurnInfo();

        uiUnderAttackNoticeGUI.CloseWindow();
        uiTurnNoticeGUI.CloseWindow();
        uiSkillTileOccupy.CloseWindow();
        uiLordSkilltitle.CloseWindow();
        uiActionButtonGUI.ClearSkillInfo();
        uiEffectStringPopupManager.CloseCurrentEffectPopup();

        if (uiTurnMessage != null)
            UtilFunc.Destroy(uiTurnMessage.gameObject);
    }
    #endregion

    #region - ShowCharacterDetailPopup -
    //인게임에서 캐릭터 터치(Popup 출력)
    public void ShowCharacterDetailPopup(Character target)
    {
        if (target.characterType == CharacterType.Npc
            || target.characterType == CharacterType.MapItem)
            return;

        // for eventdungeon
        if (GameStage.instance.currentCamp.campType != GameCampType.User)
            return;

        if (GameStage.instance.currentMember == null
            || GameStage.instance.currentMember.DropOut)
            return;

        // 액션 중에 클릭 예외
        if (GameStage.instance.currentMember.IsActing())
            return;

        // 튜토리얼 중 상세 정보 보기 가능 여부
        if (GameStage.instance.currentMember.IsTutorialInProgress)
        {
            if (OnTutorialDetailInfoEvent != null)
            {
                if (!OnTutorialDetailInfoEvent(target))
                    return;
            }
            else
            {
                return;
            }
        }

        if (target.stats.IsDead())
            return;


        // 캐릭터의 MoveAction, TargetOn 대기중이 아니면 초상화 상세정보 호출하지 않기 (몬스터 행동 중에 초상화 띄우는 문제)
        if (BattleManager.instance.IsCharacaterAction())
            return;

        Character currentCharacter = GameStage.instance.currentMember;
        if (currentCharacter == null)
            return;

        if (currentCharacter.DropOut)
        {
            return;
        }

        if (!currentCharacter.states.IsEqualState<IdleState>() &&
            !currentCharacter.states.IsEqualState<HandleInputState>())
            return;

        if (isShowPopup)
            return;

        if (uiEffectStringPopupManager.isPlay)
            return;

        if (isBuffIconDetail)
            return;

        if (target.gametag.IsContainName("NoDetailInfo"))
            return;

        // A popup already open is closed first, so the new target replaces it instead of stacking.
        if (isShowCharacterDetailPopup)
        {
            uiCharacterDetailPopup.CloseDetailPopup();
        }

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);
        isShowCharacterDetailPopup = true;

        CloseWindow();             //액션버튼 GUI 참조가 꺼질수있으니 그 전에 액션버튼 GUI에 접근하는 함수 호출.

        //TargetOn 상태에서 Popup을 누른 경우 MoveAction으로 돌아가기 - 튜토리얼 : 아르크 몬스터 타겟팅 후 GUI 터치 시나리오
        BattleManager.instance.ClearReconizeTarget();

        if (uiActionButtonGUI != null)
            uiActionButtonGUI.ResetMoveButtonPreseed();

        // Clears the acting member's tile highlight and crystal animation;
        // OnCloseCharacterDetailPopup restores both when a target comes back.
        currentCharacter.assets.tile.SetTileEffect(TileAttribute.None, false);
        currentCharacter.assets.hud.AniEndCrystal();

        GameStage.instance.HideHudIconForCharacterDetailInfo(true);
        target.assets.hud.ShowDetailInfoIcon(true);
        target.assets.tile.SetTileEffect(TileAttribute.SelectedObject, false);
        target.assets.hud.ShowBossIcon(false);

        GameCamera.MoveTo(target.assets.tile, 0, 0);
        uiCharacterDetailPopup.UpdatePopup(target);
        uiCharacterDetailPopup.HideBackground(false);
    }

    /// <summary>
    /// Clears the popup gates 0.01 seconds of scaled time after close, so ShowCharacterDetailPopup
    /// keeps returning early during that interval.
    /// </summary>
    IEnumerator CloseDetailPopup()
    {
        yield return new WaitForSeconds(0.01f);

        isShowCharacterDetailPopup = false;
        isShowPopup = false;
    }
    /// <summary>
    /// A null target means no target to restore, so only global HUD icons, camera and window come
    /// back. Otherwise the target's detail icon, tile effect and boss icon are reverted, the acting
    /// member's selection and crystal animation return, and the camera centres on it.
    /// </summary>
    private void OnCloseCharacterDetailPopup(Character target)
    {
        if (target == null)
        {
            GameStage.instance.HideHudIconForCharacterDetailInfo(false);

            if (GameStage.instance.currentMember != null)
            {
                GameCamera.MoveTo(GameStage.instance.currentMember.assets.tile, 0, 0);
            }

            OpenWindow();
            StartCoroutine(CloseDetailPopup());
            return;
        }

        target.assets.hud.ShowDetailInfoIcon(false);
        target.assets.tile.SetTileEffect(TileAttribute.None, false);
        target.assets.hud.ShowBossIcon(true);

        Character currentCharacter = GameStage.instance.currentMember;
        if (currentCharacter != null)
        {
            currentCharacter.assets.tile.SetTileEffect(TileAttribute.SelectedObject, false);
            currentCharacter.assets.hud.AniCrystal();
            GameCamera.MoveTo(currentCharacter.assets.tile, 0, 0);
        }

        GameStage.instance.HideHudIconForCharacterDetailInfo(false);
        OpenWindow();

        StartCoroutine(CloseDetailPopup());
    }
    /// <summary>
    /// Delegate.RemoveAll with the event's own invocation list as both arguments returns null, so
    /// every tutorial handler is dropped and tutorial-time detail popups are blocked afterwards.
    /// </summary>
    public void RemoveTutorialEvent()
    {
        OnTutorialDetailInfoEvent = (OnTutorialEventHandler)System.Delegate.RemoveAll(OnTutorialDetailInfoEvent, OnTutorialDetailInfoEvent);
    }
    #endregion

    #region ScoreTable Bubble
    /// <summary>
    /// Guild raid plays the score ball on its raid panel, Defense and WorldBoss play nothing, and
    /// other stages use the score table.
    /// </summary>
    public void DirectScoreWithScoreBall()
    {
        switch (GameStage.instance.stageType)
        {
            case GameStageType.GuildRaidDungeon:
                uiGuildRaidScoreGUI.DirectScoreWithScoreBall();
                break;
            case GameStageType.Defense:
                break;
            case GameStageType.WorldBoss:
                break;
            default:
                uiScoreTableGUI.DirectScoreWithScoreBall();
                break;
        }
    }
    #endregion

    /// <summary>
    /// Setting parent keeps the world position, so local position and scale are reset right after
    /// to sit the panel at the manager's origin; rotation is left as it was.
    /// </summary>
    public void AttachEffectStringPopoupManagerPanel(Transform target)
    {
        target.parent = uiEffectStringPopupManager.transform;
        target.localPosition = Vector3.zero;
        target.localScale = Vector3.one;
    }

    /// <summary>
    /// Does nothing when the notice window was not fetched.
    /// </summary>
    public void ShowUnderAttackNotice(string attackerName, string attackeeName)
    {
        if( uiUnderAttackNoticeGUI != null )
        {
            uiUnderAttackNoticeGUI.ShowNotice( attackerName, attackeeName );
        }
    }

    /// <summary>
    /// Wave-clear effects go through the stage table only, and nothing happens when it was not
    /// fetched.
    /// </summary>
    public void ShowWaveClearEffect()
    {
        if( uiStageTableGUI != null )
        {
            uiStageTableGUI.ShowWaveClearEffect();
        }
    }
    #endregion
}
