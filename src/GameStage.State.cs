using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The stage's state and setup: the map, the camps and their turn order, the map items, the heroes
// that can be revived, the spawn of stage objects into the camps, dropping objects out, the end of
// the battle, the HUD helpers GameGUI calls, and the restore of a stage saved by
// GameSnapShotSystem (RestoreStage), which runs the restore steps of GameStage.cs.
public partial class GameStage : MonoBehaviour
{
    /// <summary>
    /// How many heroes that died can be kept for revival.
    /// </summary>
    public const int MaxResurrectablePlayerCount = 5;

    /// <summary>
    /// The folder of the map prefabs; a dungeon's map is "Map_&lt;dungeon id&gt;".
    /// </summary>
    public const string MapPrefabPath = "/Resources/Map";
    public const string MapPrefabPrefix = "Map_";

    /// <summary>
    /// Seconds the world boss camera looks at the boss when a world boss stage resumes.
    /// </summary>
    public const float WorldBossCameraShowTime = 1.5f;

    /// <summary>
    /// A hero that died and can be revived: what spawns it again, on its spawn tile.
    /// </summary>
    public struct ResurrectablePlayer
    {
        public int dataId;
        public GameMapTile spawnTile;
        public DirectionType directionType;
        public float spawningScale;
        public string tagName;
        public InventoryCreatureData creatureItemData;
    }

    public static GameStage instance;

    /// <summary>
    /// The kind of stage being played (RestoreStage takes it from the current dungeon's region).
    /// </summary>
    public GameStageType stageType = GameStageType.Basic;

    /// <summary>
    /// The camps in turn order: the camp that plays first comes first (the user's camp, or the
    /// opponents' when they move first), then the system camp (NPCs) and the map objects' camp.
    /// </summary>
    public List<Camp> allCamps = new List<Camp>();

    /// <summary>
    /// The missions of the dungeon played.
    /// </summary>
    public GameMissionManager missionMgr;

    /// <summary>
    /// True while the battle runs: from the start (or resume) of the battle until it is over.
    /// </summary>
    public bool isStartGame;

    /// <summary>
    /// Set when the dungeon's events have an event of their own for the end of the battle (it plays
    /// after a victory): the heroes then leave the stage when the battle is won, and in defense
    /// stages the map objects too.
    /// </summary>
    public bool isHasEndGameEvent;

    /// <summary>
    /// How the battle ended, once isStartGame went false at its end (OnEndGameEvent).
    /// </summary>
    public bool isWinGame;

    /// <summary>
    /// Whether the run being restored has already used its revival (the key check's use_reborn).
    /// </summary>
    public bool isUsedReborn;

    /// <summary>
    /// True while RestoreStage rebuilds the stage.
    /// </summary>
    public bool isRestoring;

    #region events
    /// <summary>
    /// Raised while the stage loads, with how far it has come (0 to 100).
    /// </summary>
    public event OnLoadProgressHandler OnLoadProgressEvent;
    /// <summary>
    /// Raised once the stage is loaded, before the battle starts (or resumes).
    /// </summary>
    public event OnReadyGameHandler OnReadyGameEvent;
    /// <summary>
    /// Raised when the battle is over; isWinGame tells how.
    /// </summary>
    public event OnEndGameHandler OnEndGameEvent;
    /// <summary>
    /// Raised when a camp's turn starts (or resumes), with the camp and the turn number (from 0).
    /// </summary>
    public event OnStartTurnHandler OnStartTurnEvent;
    /// <summary>
    /// Raised when a camp's turn ends.
    /// </summary>
    public event OnEndTurnHandler OnCampEndTurnEvent;
    /// <summary>
    /// Raised when a member's turn ends.
    /// </summary>
    public event OnEndGameHandler OnEndTurnMemberEvent;
    /// <summary>
    /// Raised for each object spawned, once it is set up (missions and triggers count it).
    /// </summary>
    public event OnRegisterMissionMemberHandler OnRegisterSpawnMemberEvent;
    #endregion

    private GameMap _currentMap;

    private int _playerCampIndex = -1;
    private int _opponentCampIndex = -1;
    private int _systemCampIndex = -1;
    private int _mapobjCampIndex = -1;
    private int _currentCampIndex;

    private int _currentTurnNo;
    private int _maxTurnNo;
    private GameCampType _firstTurnCamp = GameCampType.User;

    /// <summary>
    /// The items lying on the map.
    /// </summary>
    private List<MapItem> _items = new List<MapItem>();

    private ResurrectablePlayer[] _resurrectablePlayers = new ResurrectablePlayer[MaxResurrectablePlayerCount];
    private int _resurrectablePlayerCount;

    /// <summary>
    /// Objects that have left the stage and wait for DestoryDropOutObject.
    /// </summary>
    private List<Character> _dropOutObjects = new List<Character>();

    #region properties
    public GameMap currentMap
    {
        get { return _currentMap; }
    }

    public Camp playerCamp
    {
        get { return GetCamp(_playerCampIndex); }
    }

    public Camp opponentCamp
    {
        get { return GetCamp(_opponentCampIndex); }
    }

    public Camp mapobjCamp
    {
        get { return GetCamp(_mapobjCampIndex); }
    }

    /// <summary>
    /// The camp of the NPCs that take no side of their own.
    /// </summary>
    private Camp systemCamp
    {
        get { return GetCamp(_systemCampIndex); }
    }

    /// <summary>
    /// The camp whose turn it is; null before the camps exist.
    /// </summary>
    public Camp currentCamp
    {
        get { return GetCamp(_currentCampIndex); }
    }

    /// <summary>
    /// The character whose turn it is; null when there is none.
    /// </summary>
    public Character currentMember
    {
        get
        {
            Camp camp = currentCamp;
            return camp != null ? camp.currentMember : null;
        }
    }

    /// <summary>
    /// The turn being played, from 0.
    /// </summary>
    public int currentTurnNo
    {
        get { return _currentTurnNo; }
    }

    /// <summary>
    /// How many turns the dungeon may last (its mission's turn limit); 0 when it has no limit.
    /// </summary>
    public int maxTurnNo
    {
        get { return _maxTurnNo; }
    }
    #endregion

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        RemoveEvent();
        RemoveCamp();
        if (instance == this)
            instance = null;
    }

    #region restore
    /// <summary>
    /// Rebuilds the stage saved by GameSnapShotSystem and resumes its battle: the map of the saved
    /// dungeon, the camps, every saved object spawned on its tile (one a frame), the stage's other
    /// state, then OnReadyGameEvent and the resume (start GUI, then the battle goes on). Returns
    /// false, doing nothing, when no in-game snapshot is loaded or a restore is running.
    /// </summary>
    public bool RestoreStage(bool isUseReborn)
    {
        if (isRestoring || GameSnapShotSystem.instance.inGameSnapInfo == null)
            return false;

        isUsedReborn = isUseReborn;

        // The saved dungeon becomes the current one, so the stage, its missions and its spawns are
        // those of the saved run.
        int savedDungeonId = GameSnapShotSystem.instance.basisSnapInfo.lordUser_dungeonID;
        if (DungeonDataManager.GetData(savedDungeonId) != null && DungeonManager.instance.curDungeonId != savedDungeonId)
            DungeonManager.instance.SetCurrentDungeon(savedDungeonId);

        stageType = GetStageTypeOfCurrentDungeon();

        isRestoring = true;
        StartCoroutine(CoRestoreGameStage());
        return true;
    }

    /// <summary>
    /// The kind of stage the current dungeon is played as (its region's); Basic without a dungeon.
    /// </summary>
    static GameStageType GetStageTypeOfCurrentDungeon()
    {
        DungeonData dungeon = DungeonManager.instance.curDungeon;
        if (dungeon == null)
            return GameStageType.Basic;
        return GameRule.GetGameStageTypeFromRegionId(dungeon.regionId);
    }

    IEnumerator CoRestoreGameStage()
    {
        GameSnapShotSystem.InGameSnapInfo inGameSnapInfo = GameSnapShotSystem.instance.inGameSnapInfo;

        RaiseLoadProgress(0.0f);

        InitStage();
        LoadMap(inGameSnapInfo);
        RegisterGUIEvent();
        RaiseLoadProgress(10.0f);
        yield return null;

        // The reserved objects are made once each, one a frame, before the stage is filled.
        while (ReserveGameStage.instance.PreserveInstnceCreateAfterDestory())
            yield return null;

        // The objects spawn one a frame; the progress goes from 10 to 90 as they do.
        int spawnCount = inGameSnapInfo.stageObjects.Count;
        if (inGameSnapInfo.stageMisc.tagStatus != null && inGameSnapInfo.stageMisc.tagStatus.tagOuttedOriginalCharacter != null)
            spawnCount++;

        int spawned = 0;
        IEnumerator restoreObjects = CoRestoreStageObjects();
        while (restoreObjects.MoveNext())
        {
            spawned++;
            RaiseLoadProgress(10.0f + 80.0f * Mathf.Clamp01(spawnCount > 0 ? (float)spawned / spawnCount : 1.0f));
            yield return restoreObjects.Current;
        }

        RestoreMiscInfos();
        RaiseLoadProgress(100.0f);

        isRestoring = false;

        OnReadyGameHandler handler = OnReadyGameEvent;
        if (handler != null)
            handler();

        ExecuteResumeGameEvent();
    }

    /// <summary>
    /// A new stage: the camps, the missions and the turn limit of the current dungeon, no items,
    /// no dropped-out objects and no heroes to revive.
    /// </summary>
    void InitStage()
    {
        isStartGame = false;
        isWinGame = false;

        CreateCamps();

        _items.Clear();
        _dropOutObjects.Clear();
        _resurrectablePlayers = new ResurrectablePlayer[MaxResurrectablePlayerCount];
        _resurrectablePlayerCount = 0;

        _currentTurnNo = 0;
        _currentCampIndex = 0;
        _firstTurnCamp = GameCampType.User;

        missionMgr = new GameMissionManager();
        MissionData missionData = MissionDataManager.GetData(DungeonManager.instance.curDungeonId);
        _maxTurnNo = missionData != null && missionData.turnlimit > 0 ? missionData.turnlimit : 0;
    }

    /// <summary>
    /// The camps of a battle, the user's first: the user's heroes against the opponents, the
    /// system's NPCs (on the side against the opponents) and the map objects (which the heroes
    /// attack).
    /// </summary>
    void CreateCamps()
    {
        RemoveCamp();

        Camp userCamp = new Camp(GameCampType.User, GameCampType.Player);
        Camp opponent = new Camp(GameCampType.Opponent0, GameCampType.Opponent0);
        Camp system = new Camp(GameCampType.System0, GameCampType.System0);
        Camp mapObject = new Camp(GameCampType.MapObject, GameCampType.MapObject);

        userCamp.opponentCamp = opponent;
        opponent.opponentCamp = userCamp;
        system.opponentCamp = opponent;
        mapObject.opponentCamp = userCamp;

        allCamps.Add(userCamp);
        _playerCampIndex = allCamps.Count - 1;
        allCamps.Add(opponent);
        _opponentCampIndex = allCamps.Count - 1;
        allCamps.Add(system);
        _systemCampIndex = allCamps.Count - 1;
        allCamps.Add(mapObject);
        _mapobjCampIndex = allCamps.Count - 1;
    }

    /// <summary>
    /// The map of the current dungeon under the stage (a prefab; a placeholder here, so the map
    /// gets a tile, "Tile-n", for every tile the snapshot names that it lacks).
    /// </summary>
    void LoadMap(GameSnapShotSystem.InGameSnapInfo inGameSnapInfo)
    {
        if (_currentMap != null)
            Destroy(_currentMap.gameObject);

        DungeonData dungeon = DungeonManager.instance.curDungeon;
        string mapName = MapPrefabPrefix + (dungeon != null ? dungeon.dgId : 0);
        GameObject mapPrefab = ResourceManager.LoadPrefabFromAssetBundle(ResourceManager.GetAssetBundlePath(MapPrefabPath, mapName, false), mapName, false, false);
        ReserveStage(dungeon, mapPrefab);
        GameObject mapObject = mapPrefab != null ? Instantiate(mapPrefab) as GameObject : new GameObject(mapName);

        mapObject.transform.SetParent(transform, false);
        mapObject.SetActive(true);

        _currentMap = mapObject.GetComponent<GameMap>();
        if (_currentMap == null)
            _currentMap = mapObject.AddComponent<GameMap>();

        HashSet<string> occupationTiles = new HashSet<string>();
        foreach (GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.OccupyTileSnapInfo occupiedTile in inGameSnapInfo.stageMisc.occupiedTiles)
        {
            if (occupiedTile != null && !string.IsNullOrEmpty(occupiedTile.tileName))
                occupationTiles.Add(occupiedTile.tileName);
        }

        foreach (string tileName in GetSnapShotTileNames(inGameSnapInfo))
        {
            GameMapTile tile = _currentMap.FindTileWithText(tileName);
            if (tile == null)
            {
                GameObject tileObject = new GameObject(tileName);
                tileObject.transform.SetParent(mapObject.transform, false);
                tile = tileObject.AddComponent<GameMapTile>();
            }

            if (occupationTiles.Contains(tileName))
                tile.forOccupation = true;
        }
    }

    /// <summary>
    /// The stage of the dungeon played last stays reserved (ReserveGameStage) when the same dungeon
    /// is played again; another dungeon's stage becomes the reserved one, with its map.
    /// </summary>
    static void ReserveStage(DungeonData dungeon, GameObject mapPrefab)
    {
        if (dungeon == null || ReserveGameStage.instance.IsPreDungeonCompare(dungeon.dgId, dungeon.regionId))
            return;

        ReserveGameStage.instance.SetCurrentDungeonInfo(dungeon.dgId);
        if (mapPrefab != null)
            ReserveGameStage.instance.reserveGosList.Add(mapPrefab);
    }

    /// <summary>
    /// Every tile name the snapshot refers to, each once.
    /// </summary>
    static List<string> GetSnapShotTileNames(GameSnapShotSystem.InGameSnapInfo inGameSnapInfo)
    {
        List<string> names = new List<string>();
        System.Action<string> add = delegate(string name)
        {
            if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                names.Add(name);
        };

        List<GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo> stageObjects = new List<GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo>(inGameSnapInfo.stageObjects);
        GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo misc = inGameSnapInfo.stageMisc;
        if (misc.tagStatus != null && misc.tagStatus.tagOuttedOriginalCharacter != null)
            stageObjects.Add(misc.tagStatus.tagOuttedOriginalCharacter);

        foreach (GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo stageObject in stageObjects)
        {
            if (stageObject == null || stageObject.spawn == null)
                continue;

            add(stageObject.spawn.spawnTileName);
            add(stageObject.spawn.lastPositionTileName);
            if (stageObject.spawn.specialSpawnData != null)
            {
                add(stageObject.spawn.specialSpawnData.creatureSpawnTileName);
                add(stageObject.spawn.specialSpawnData.teleportTileName);
            }

            if (stageObject.statusEffects == null)
                continue;
            foreach (GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.StatusEffectSnapInfo effect in stageObject.statusEffects)
            {
                if (effect == null)
                    continue;
                add(effect.skillCasterTileName);
                add(effect.copyBuffSkillCasterTileName);
                add(effect.trapTileName);
            }
        }

        foreach (GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.ResurrectablePlayerSnapInfo player in misc.resurrectablePlayers)
        {
            if (player != null)
                add(player.spawnTileName);
        }
        foreach (GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.OccupyTileSnapInfo tile in misc.occupiedTiles)
        {
            if (tile != null)
                add(tile.tileName);
        }
        foreach (GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.SwitchTileSnapInfo tile in misc.switchedTiles)
        {
            if (tile != null)
                add(tile.tileName);
        }
        foreach (GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.MovingTypeChangedTileSnapInfo tile in misc.TypeChangedTiles)
        {
            if (tile == null)
                continue;
            add(tile.tileName);
            add(tile.ownerPositionName);
        }
        add(misc.cameraTargetTileName);

        return names;
    }

    void RaiseLoadProgress(float percent)
    {
        OnLoadProgressHandler handler = OnLoadProgressEvent;
        if (handler != null)
            handler(percent);
    }

    /// <summary>
    /// When a world boss stage resumes, the camera looks at the boss for a moment and, once the
    /// battle goes on, at the character whose turn it is.
    /// </summary>
    IEnumerator IeWorldBossCamera()
    {
        GameMapTile returnTile = GameCamera.hasTarget ? GameCamera.targetTile : null;

        Character boss = FindBoss();
        if (boss != null && boss.assets.tile != null)
        {
            GameCamera.MoveTo(boss.assets.tile, 0.0f, 0.0f);
            yield return new WaitForSeconds(WorldBossCameraShowTime);
        }

        while (!isStartGame)
            yield return null;

        Character member = currentMember;
        GameMapTile tile = member != null && member.assets.tile != null ? member.assets.tile : returnTile;
        if (tile != null)
            GameCamera.MoveTo(tile, 0.0f, 0.0f);
    }

    /// <summary>
    /// The first opponent still on the stage whose tag names it a boss; null for none.
    /// </summary>
    Character FindBoss()
    {
        Camp camp = opponentCamp;
        if (camp == null)
            return null;

        foreach (Character member in camp)
        {
            if (IsOnStage(member) && member.gametag.IsContainName("Boss"))
                return member;
        }
        return null;
    }
    #endregion

    #region battle HUD
    /// <summary>
    /// The battle HUD (GameGUI) follows the stage: once it is loaded its boss gets the boss HUD; a
    /// camp's turn shows the turn message, a member's turn the HUD's panels; the end of the battle
    /// puts them away.
    /// </summary>
    void RegisterGUIEvent()
    {
        OnReadyGameEvent -= OnReadyGameGUI;
        OnReadyGameEvent += OnReadyGameGUI;
        OnStartTurnEvent -= OnStartTurnGUI;
        OnStartTurnEvent += OnStartTurnGUI;
        OnEndGameEvent -= OnEndGameGUI;
        OnEndGameEvent += OnEndGameGUI;

        foreach (Camp camp in allCamps)
            camp.OnStartMemberTurnEvent += OnStartMemberTurnGUI;
    }

    static GameGUI gameGUI
    {
        get { return GUIManager.instance.GetWindow(WindowType.GameGUI) as GameGUI; }
    }

    void OnReadyGameGUI()
    {
        Character boss = FindBoss();
        if (boss != null)
            gameGUI.BossHUDCreate(boss);
    }

    void OnStartTurnGUI(GameCampType campType, int turnNo)
    {
        gameGUI.StartCampTurn(campType, currentCamp);
    }

    void OnStartMemberTurnGUI(Camp camp, Character member)
    {
        gameGUI.StartTurn();
    }

    void OnEndGameGUI()
    {
        gameGUI.EndGame();
    }
    #endregion

    #region spawn
    /// <summary>
    /// Creates a stage object of that kind on spawnTile (CreateSpawningObject) and, with isAddCamp,
    /// puts it on the stage: heroes join the user's camp, monsters the opponents', NPCs the system
    /// camp, map objects theirs, items the map's items. The lord, the guild loader and the crystal
    /// skill caster join no camp. Returns null when spawnTile is null or the object cannot be made.
    /// </summary>
    public Character SpawnObject(StageObjectType objectType, int dataId, GameMapTile spawnTile, DirectionType direction, float scale, string tagName,
                                 bool isShowVfx, SpawnContainerAdditionalData specialSpawnData, InventoryCreatureData characterItem, bool isCallStartGame, bool[] isActiveEquip, bool isAddCamp)
    {
        if (spawnTile == null)
        {
            Debug.LogError("GameStage.SpawnObject: no spawn tile for " + objectType + " " + dataId);
            return null;
        }

        Character spawned;
        switch (objectType)
        {
            case StageObjectType.Player:
            case StageObjectType.TutorialPlayer:
            case StageObjectType.NpcPlayer:
            case StageObjectType.NightmareNPCPlayer:
            case StageObjectType.LordCharacter:
            case StageObjectType.GuildLorder:
            case StageObjectType.CrystalSkillPlayer:
                spawned = CreateSpawningObject<Player>(objectType, dataId, spawnTile, direction, scale, tagName, isShowVfx, specialSpawnData, characterItem, isCallStartGame, isActiveEquip);
                break;
            case StageObjectType.Monster:
            case StageObjectType.PVPMonster:
                spawned = CreateSpawningObject<Monster>(objectType, dataId, spawnTile, direction, scale, tagName, isShowVfx, specialSpawnData, characterItem, isCallStartGame, isActiveEquip);
                break;
            case StageObjectType.MapObject:
                spawned = CreateSpawningObject<MapObject>(objectType, dataId, spawnTile, direction, scale, tagName, isShowVfx, specialSpawnData, characterItem, isCallStartGame, isActiveEquip);
                break;
            case StageObjectType.MapItem:
                spawned = CreateSpawningObject<MapItem>(objectType, dataId, spawnTile, direction, scale, tagName, isShowVfx, specialSpawnData, characterItem, isCallStartGame, isActiveEquip);
                break;
            default:
                spawned = CreateSpawningObject<Character>(objectType, dataId, spawnTile, direction, scale, tagName, isShowVfx, specialSpawnData, characterItem, isCallStartGame, isActiveEquip);
                break;
        }

        if (spawned == null)
            return null;

        // Tutorial and nightmare heroes are Players that the GUI tells apart by their type.
        if (objectType == StageObjectType.TutorialPlayer)
            spawned.characterType = CharacterType.TutorialPlayer;
        else if (objectType == StageObjectType.NightmareNPCPlayer)
            spawned.characterType = CharacterType.NightmareNPCPlayer;

        if (isAddCamp)
            AddToStage(objectType, spawned);

        return spawned;
    }

    void AddToStage(StageObjectType objectType, Character stageObject)
    {
        Camp camp = null;
        switch (objectType)
        {
            case StageObjectType.Player:
            case StageObjectType.TutorialPlayer:
            case StageObjectType.NpcPlayer:
            case StageObjectType.NightmareNPCPlayer:
                camp = playerCamp;
                break;
            case StageObjectType.Monster:
            case StageObjectType.PVPMonster:
                camp = opponentCamp;
                break;
            case StageObjectType.Npc:
            case StageObjectType.NpcLordCharacter:
                camp = systemCamp;
                break;
            case StageObjectType.MapObject:
                camp = mapobjCamp;
                break;
            case StageObjectType.MapItem:
                MapItem item = stageObject as MapItem;
                if (item != null && !_items.Contains(item))
                    _items.Add(item);
                return;
        }

        if (camp != null)
            camp.Add(stageObject);
    }

    /// <summary>
    /// The object leaves the stage: it is marked DropOut, lets its tile go, hides its HUD, leaves
    /// the map's items or its camp (the camp's OnRemoveMemberEvent follows) and waits for
    /// DestoryDropOutObject to remove it.
    /// </summary>
    public void DropOutCharacter(Character character)
    {
        if (character == null)
            return;

        character.DropOut = true;

        if (character.assets.tile != null)
            character.assets.tile.RemoveStageObject(character);
        if (character.assets.hud != null)
            character.assets.hud.HideHud();

        MapItem item = character as MapItem;
        if (item != null)
            _items.Remove(item);

        if (!_dropOutObjects.Contains(character))
            _dropOutObjects.Add(character);

        if (character.camp != null)
            character.camp.Remove(character);
    }

    /// <summary>
    /// Removes the objects that have left the stage (DropOutCharacter) from the scene.
    /// </summary>
    public void DestoryDropOutObject()
    {
        Character[] dropOutObjects = _dropOutObjects.ToArray();
        _dropOutObjects.Clear();

        foreach (Character dropOutObject in dropOutObjects)
        {
            if (dropOutObject != null)
                Destroy(dropOutObject.gameObject);
        }
    }
    #endregion

    #region stage object events
    /// <summary>
    /// A map item is being used (its OnDieEvent): it is no longer one of the map's items.
    /// </summary>
    void OnUsingItem(Character character)
    {
        character.OnDieEvent -= OnUsingItem;

        MapItem item = character as MapItem;
        if (item != null)
            _items.Remove(item);
    }

    /// <summary>
    /// A map item has been used up (its OnDeadEvent): it leaves the stage and is removed at once.
    /// </summary>
    void OnUsedMember(Character character)
    {
        character.OnDeadEvent -= OnUsedMember;

        DropOutCharacter(character);
        _dropOutObjects.Remove(character);
        Destroy(character.gameObject);
    }

    /// <summary>
    /// A guild raid boss took a hit: its damage is added to the raid's score.
    /// </summary>
    void OnGuildRaidAddPoint(Character character, int point)
    {
        if (point <= 0)
            return;

        BattleManager.instance.raidScoreManager.AddPoint(point);
    }

    /// <summary>
    /// A guild raid boss died: it scores no more, and a score ball flies into the raid score.
    /// </summary>
    void OnGuildRaidScoreDyingEvent(Character character)
    {
        character.OnGuildRaidScoreEvent -= OnGuildRaidAddPoint;
        character.OnDieEvent -= OnGuildRaidScoreDyingEvent;

        GameGUI gameGUI = GUIManager.instance != null ? GUIManager.instance.GetWindow(WindowType.GameGUI) as GameGUI : null;
        if (gameGUI != null)
            gameGUI.DirectScoreWithScoreBall();
    }

    /// <summary>
    /// A world boss stage's monster took a hit: its points are added to the raid's score.
    /// </summary>
    void OnWorldBossRaidAddPoint(Character character, int point)
    {
        if (point <= 0)
            return;

        WorldBossRaidManager.instance.raidScoreManager.AddPoint(point);
    }
    #endregion

    #region game over
    /// <summary>
    /// Watches for the end of the battle: it is lost when the user's camp has no one left on the
    /// stage, won when the opponents have no one left, and over when the turn limit is reached (won
    /// when the mission is to survive the turns, lost otherwise).
    /// </summary>
    public void RegisterGameOverEvent()
    {
        foreach (Camp camp in allCamps)
        {
            if (camp == null)
                continue;

            camp.OnRemoveMemberEvent -= OnRemoveCampMember;
            camp.OnRemoveMemberEvent += OnRemoveCampMember;
        }

        OnStartTurnEvent -= OnStartTurnCheckTurnLimit;
        OnStartTurnEvent += OnStartTurnCheckTurnLimit;
    }

    void OnRemoveCampMember(Camp camp, Character member)
    {
        if (!isStartGame)
            return;

        if (camp == playerCamp && !HasMemberOnStage(camp))
            GameOver(false);
        else if (camp == opponentCamp && !HasMemberOnStage(camp))
            GameOver(true);
    }

    void OnStartTurnCheckTurnLimit(GameCampType campType, int turnNo)
    {
        if (!isStartGame || _maxTurnNo <= 0)
            return;

        // Turns count from 0, so turn maxTurnNo is the first one past the limit.
        if (turnNo >= _maxTurnNo)
            GameOver(missionMgr != null && missionMgr.mainMissionType == DungeonMissionType.SurviveTurn);
    }

    /// <summary>
    /// The battle is over (once): isStartGame goes false, OnEndGameEvent tells how it ended, and the
    /// stage objects a victory removes leave the stage.
    /// </summary>
    void GameOver(bool isWin)
    {
        if (!isStartGame)
            return;

        isStartGame = false;
        isWinGame = isWin;

        OnEndGameHandler handler = OnEndGameEvent;
        if (handler != null)
            handler();

        DestorySpawnCharacter(isWin);
    }
    #endregion

    #region turn and HUD
    /// <summary>
    /// Instance id of the character whose turn comes after the current one's: the next member
    /// still on the stage in the current camp, else the first one of the next camp that has one
    /// (map objects do not act); -1 when there is none.
    /// </summary>
    public int GetNextTurnCharacterInstanceId()
    {
        Camp camp = currentCamp;
        if (camp == null)
            return -1;

        Character current = currentMember;
        int index = 0;
        foreach (Character member in camp)
        {
            if (index > camp.currentMemberIndex && IsOnStage(member) && member != current)
                return member.instanceID;
            index++;
        }

        for (int i = 1; i <= allCamps.Count; i++)
        {
            Camp nextCamp = allCamps[(_currentCampIndex + i) % allCamps.Count];
            if (nextCamp == null || nextCamp.campType == GameCampType.MapObject)
                continue;

            foreach (Character member in nextCamp)
            {
                if (IsOnStage(member) && member != current)
                    return member.instanceID;
            }
        }
        return -1;
    }

    /// <summary>
    /// Every character's HUD takes its status effects again.
    /// </summary>
    public void UpdateHudBuffIconAllCharacters()
    {
        foreach (Character character in GetAllCampMembers())
        {
            if (character.assets.hud != null)
                character.assets.hud.UpdateBuffIcons();
        }
    }

    /// <summary>
    /// Takes the attack, cooperation and detail icons off every character's HUD.
    /// </summary>
    public void HideHudIconOnAllCharacters()
    {
        foreach (Character character in GetAllCampMembers())
        {
            BaseHUDGUI hud = character.assets.hud;
            if (hud == null)
                continue;

            hud.ShowAttackIcon(false);
            hud.ShowCoopIcon(false);
            hud.ShowDetailInfoIcon(false);
        }
    }

    /// <summary>
    /// While a character's detail popup is open (isHide), no HUD shows its boss, attack or
    /// cooperation icon; when it closes, the bosses show theirs again.
    /// </summary>
    public void HideHudIconForCharacterDetailInfo(bool isHide)
    {
        foreach (Character character in GetAllCampMembers())
        {
            BaseHUDGUI hud = character.assets.hud;
            if (hud == null)
                continue;

            hud.ShowBossIcon(!isHide);
            if (isHide)
            {
                hud.ShowAttackIcon(false);
                hud.ShowCoopIcon(false);
            }
        }
    }
    #endregion

    #region helpers
    Camp GetCamp(int index)
    {
        if (allCamps == null || index < 0 || index >= allCamps.Count)
            return null;
        return allCamps[index];
    }

    static bool IsOnStage(Character character)
    {
        return character != null && !character.DropOut && !character.stats.IsDead();
    }

    static bool HasMemberOnStage(Camp camp)
    {
        foreach (Character member in camp)
        {
            if (IsOnStage(member))
                return true;
        }
        return false;
    }

    List<Character> GetAllCampMembers()
    {
        List<Character> members = new List<Character>();
        foreach (Camp camp in allCamps)
        {
            if (camp == null)
                continue;

            foreach (Character member in camp)
            {
                if (member != null)
                    members.Add(member);
            }
        }
        return members;
    }
    #endregion

    /// <summary>
    /// The shop table's product that revives the fallen heroes of the running stage.
    /// </summary>
    private const int ResurrectionShopId = 0x380010;

    /// <summary>
    /// Offers to revive the fallen heroes for jewels (shown again when the player comes back from
    /// buying jewels); OK buys the resurrection.
    /// </summary>
    public void ResurrectionShowMessageBoxWithCash()
    {
        ShopData shopData = ShopDataManager.GetData(ResurrectionShopId);
        if (shopData == null)
        {
            return;
        }

        MessageBoxData data = new MessageBoxData();
        data.SetMessageBoxData(string.Format(StringTableManager.GetString(UIText.ResurrectionWithCash), shopData.gamecashPrice),
            OnResurrectionWithCash, MessageBoxShowType.OK_CANCEL);
        MessageBoxManager.instance.RequestOpen(ref data);
    }

    private void OnResurrectionWithCash(MessageBoxResult result)
    {
        if (result.resultType == MessageBoxResultType.OK)
        {
            NetworkManager.instance.SendShopBuyDungeonResurrectionWithCash(ResurrectionShopId.ToString("X"), 1);
        }
    }
}
