/*
 * Spawns stage characters, map objects and items onto map tiles, and answers which rule sets apply
 * to the current stage type. CreateSpawningObject builds an object synchronously through
 * ResourceManager. OnCompleteCreatingSpawningObject instead receives an object created elsewhere,
 * with its arguments in a list indexed by SceneSpawningParameterSeq. Both then run the same steps:
 * placement, HUD, render depth, outline, start, and event registration. Registration raises
 * OnRegisterSpawnMemberEvent and informs EventGenerator, and in guild raid or world boss dungeons
 * it also wires score events. The Is... queries read stageType and gate passive skills, turn
 * display, score tables, lord, guild and crystal skills, and revival.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameStage : MonoBehaviour
{
    #region custom delegate
    public delegate void OnLoadProgressHandler(float percent);
    public delegate void OnReadyGameHandler();
    public delegate void OnEndGameHandler();
    public delegate void OnStartTurnHandler(GameCampType campType, int turnNo);
    public delegate void OnEndTurnHandler(GameCampType campType, int turnNo);

    /// <summary>
    /// Signature of OnRegisterSpawnMemberEvent, which both spawn paths raise once an object is set
    /// up so listeners can track mission members by their StageObjectType.
    /// </summary>
    public delegate void OnRegisterMissionMemberHandler(StageObjectType stageObjectType, Character chr);
    #endregion

    /// <summary>
    /// Creates an object of the given kind, parents it to spawnPoint, multiplies its prefab scale
    /// by scale, and hooks it into stage events. Returns null when the type has no factory or the
    /// factory yields nothing. Otherwise it returns the object cast with as, so a T mismatch also
    /// gives null, but only after all setup and registration have run.
    /// </summary>
    private T CreateSpawningObject<T>(StageObjectType objectType, int dataId, GameMapTile spawnPoint, DirectionType direction,
                                     float scale, string tagName, bool isShowVfx, SpawnContainerAdditionalData specialSpawnData, InventoryCreatureData characterItem, bool isCallStartGame, bool[] isActiveEquip) where T : Character
    {
        Character newGameObj = null;
        // The eight character-like types share CreateCharacter, which alone receives T, the
        // equipment flags, the spawn data and the inventory item; the other types use their own
        // factories and ignore those arguments.
        switch (objectType)
        {
            case StageObjectType.Player:
            case StageObjectType.Monster:
            case StageObjectType.Npc:
            case StageObjectType.TutorialPlayer:
            case StageObjectType.NpcPlayer:
            case StageObjectType.NpcLordCharacter:
            case StageObjectType.PVPMonster:
            case StageObjectType.NightmareNPCPlayer:
                newGameObj = ResourceManager.CreateCharacter(typeof(T), dataId, specialSpawnData, isActiveEquip, characterItem);
                break;

            case StageObjectType.MapObject:
                newGameObj = ResourceManager.CreateMapObject(dataId);
                break;
            case StageObjectType.MapItem:
                newGameObj = ResourceManager.CreateMapItem(dataId);
                break;
            case StageObjectType.LordCharacter:
                newGameObj = ResourceManager.CreateLordCharacter(dataId);
                break;
            case StageObjectType.GuildLorder:
                newGameObj = ResourceManager.CreateGuildLoader(dataId);
                break;
            case StageObjectType.CrystalSkillPlayer:
                newGameObj = ResourceManager.CreateCrystalSkillPlayer();
                break;
            default:
                break;
        }

        // Unlisted types fall to default and leave the object null, so nothing is parented,
        // registered or started.
        if (newGameObj == null)
            return null;

        var newGameObjTransform = newGameObj.transform;
        // The prefab scale is read before reparenting so the multiplier applies to it; for
        // example, a prefab at 1.2 with scale 0.5 ends at a local scale of 0.6.
        var srcScale = newGameObjTransform.localScale;

        newGameObjTransform.parent = spawnPoint.transform;
        newGameObjTransform.localPosition = Vector3.one;
        newGameObjTransform.localScale = srcScale * scale;

        // Position and facing are settled against the object's tile; the depth step below also
        // reads that tile through assets.tile.
        newGameObj.assets.ResetPositionOnTile();
        newGameObj.assets.ResetRotationOnTile(direction);

        newGameObj.gametag.Init(tagName);

        // Only these seven types get a HUD; Npc, NpcPlayer, lord, guild and crystal skill objects
        // spawn without one.
        if(objectType == StageObjectType.Player || objectType == StageObjectType.Monster || objectType == StageObjectType.TutorialPlayer
            || objectType == StageObjectType.NightmareNPCPlayer || objectType == StageObjectType.PVPMonster || objectType == StageObjectType.MapObject || objectType == StageObjectType.MapItem) {
            newGameObj.assets.CreateHud(); 
        }

        // The render depth comes from the tile name: the part before the first '-' is dropped and
        // the remaining parts are joined with no separator. So "Tile-12" gives depth 12 and
        // "A-3-07" gives 307. A name with no '-' or with non-digit parts makes int.Parse throw.
        var uiPanel = newGameObj.gameObject.AddComponent<UIPanel>();
        if (uiPanel != null)
        {
            var tileName = newGameObj.assets.tile.name.Split('-');
            var tileNo = string.Join(string.Empty, tileName, 1, tileName.Length - 1);
            var parseTileNo = int.Parse(tileNo);
            uiPanel.depth = parseTileNo;
        }

        // The spawn effect state is pushed to the back of the state queue with OnExitState as its
        // exit callback.
        if (isShowVfx) //스폰 FX
            newGameObj.states.PushToBack<SpawnState>(newGameObj.OnExitState);

        //캐릭터 스케일 백업
        newGameObj.spawningScale = scale;
        //캐릭터 본, 스킨 등의 Render, SkinnedMeshRenderer 들을 구성합니다.
        newGameObj.CalculateBounds();
        //게임 시작하기 전에 캐릭터의 아웃라인을 켜고 끕니다. 시작하고 나서는 NPC 끼리 교류를 위해 바로 변경할 수 도록 컴포넌트를 살려 놓습니다.
        GameRule.CharacterOutlineOnOff(newGameObj.gameObject, (GameConfig.instance.optionGraphicQuality != 0) ? true : false);

        // Map items report their use through their die and dead events, which feed OnUsingItem and
        // OnUsedMember.
        if (objectType == StageObjectType.MapItem)
        {
            newGameObj.OnDieEvent += OnUsingItem;
            newGameObj.OnDeadEvent += OnUsedMember;
        }

        // StartGame waits until placement, HUD, bounds and outline are in place, and is skipped
        // entirely when the caller passes false.
        if (isCallStartGame)
            newGameObj.StartGame();

        // With no current dungeon the type is taken as 0; dgType is narrowed through byte before
        // the enum cast, so only its low eight bits count.
        DungeonType type = (DungeonType)(byte)(DungeonManager.instance.curDungeon == null ? 0 : DungeonManager.instance.curDungeon.dgType);
        if (type == DungeonType.GuildRaid)
        {
            // In guild raids, player objects are neither announced nor registered with
            // EventGenerator; every other type is. Objects whose tag contains "Boss" also add raid
            // points and a dying-score hook.
            if (objectType != StageObjectType.Player)
            {
                // The delegate is copied to a local first so that a listener removed between the
                // null check and the call cannot cause a null invoke.
                OnRegisterMissionMemberHandler handler = OnRegisterSpawnMemberEvent;
                if (handler != null)
                    handler(objectType, newGameObj);

                EventGenerator.instance.UpdateTriggerRegisterCharacter(objectType, newGameObj);
                if (newGameObj.gametag.IsContainName("Boss") == true)
                {
                    newGameObj.OnGuildRaidScoreEvent += OnGuildRaidAddPoint;
                    newGameObj.OnDieEvent += OnGuildRaidScoreDyingEvent;
                }
            }
        }
        else
        {
            // World boss scoring: a non-player whose tag contains "Boss" gets a score offset set
            // before its score event is wired. Plain monsters get only the event, and other types
            // get neither.
            if (type == DungeonType.WorldBoss) {
                if (objectType != StageObjectType.Player) {
                    if (newGameObj.gametag.IsContainName("Boss") == true) {
                        newGameObj.SetWorldBossRaidScoreOffset();
                        newGameObj.OnWorldBossRaidScoreEvent += OnWorldBossRaidAddPoint;
                    } else if (objectType == StageObjectType.Monster) {
                        newGameObj.OnWorldBossRaidScoreEvent += OnWorldBossRaidAddPoint;
                    }
                }
            }

            // Outside guild raids every type, players included, is announced and registered.
            OnRegisterMissionMemberHandler handler = OnRegisterSpawnMemberEvent;
            if (handler != null)
                handler(objectType, newGameObj);
            EventGenerator.instance.UpdateTriggerRegisterCharacter(objectType, newGameObj);
        }

        return newGameObj as T;
    }

    /// <summary>
    /// Applies the same setup as CreateSpawningObject to an object created elsewhere, reading its
    /// arguments from parameters by SceneSpawningParameterSeq index. The unboxing casts need the
    /// exact stored types (ObjectType as byte, Direction as int, Scale as float, the flags as
    /// bool), or they throw InvalidCastException.
    /// </summary>
    private void OnCompleteCreatingSpawningObject(Character spawningObject, List<object> parameters)
    {
        var onCompleteSpawningObject = parameters[(int)SceneSpawningParameterSeq.CompleteSpawningObjectEvent] as GameDelegate.OnCompleteSpawningObjectHandler;
        var additionalData = parameters[(int)SceneSpawningParameterSeq.SpawningObjectParameters] as List<object>;
        var objectType = (StageObjectType)(byte)parameters[(int)SceneSpawningParameterSeq.ObjectType];
        var spawnPoint = parameters[(int)SceneSpawningParameterSeq.SpawnPoint] as GameMapTile;
        var direction = (DirectionType)(int)parameters[(int)SceneSpawningParameterSeq.Direction];
        var scale = (float)parameters[(int)SceneSpawningParameterSeq.Scale];
        var tagName = (string)parameters[(int)SceneSpawningParameterSeq.TagName];
        var isShowVfx = (bool)parameters[(int)SceneSpawningParameterSeq.IsShowVfx];
        var isCallStartGame = (bool)parameters[(int)SceneSpawningParameterSeq.IsCallStartGame];

        #region 캐릭터 세팅하는 코드 부분
        if (spawningObject != null)
        {
            var newGameObjTransform = spawningObject.transform;
            var srcScale = newGameObjTransform.localScale;

            newGameObjTransform.parent = spawnPoint.transform;
            newGameObjTransform.localPosition = Vector3.one;
            newGameObjTransform.localScale = srcScale * scale;

            spawningObject.assets.ResetPositionOnTile();
            spawningObject.assets.ResetRotationOnTile(direction);

            spawningObject.gametag.Init(tagName);

            if (objectType == StageObjectType.Player || objectType == StageObjectType.Monster || objectType == StageObjectType.TutorialPlayer
                || objectType == StageObjectType.NightmareNPCPlayer || objectType == StageObjectType.PVPMonster || objectType == StageObjectType.MapObject || objectType == StageObjectType.MapItem)
            {
                spawningObject.assets.CreateHud();
            }

            var uiPanel = spawningObject.gameObject.AddComponent<UIPanel>();
            if (uiPanel != null)
            {
                var tileName = spawningObject.assets.tile.name.Split('-');
                var tileNo = string.Join(string.Empty, tileName, 1, tileName.Length - 1);
                var parseTileNo = int.Parse(tileNo);
                uiPanel.depth = parseTileNo;
            }

            if (isShowVfx) //스폰 FX
                spawningObject.states.PushToBack<SpawnState>(spawningObject.OnExitState);

            //캐릭터 스케일 백업
            spawningObject.spawningScale = scale;
            //캐릭터 본, 스킨 등의 Render, SkinnedMeshRenderer 들을 구성합니다.
            spawningObject.CalculateBounds();
            //게임 시작하기 전에 캐릭터의 아웃라인을 켜고 끕니다. 시작하고 나서는 NPC 끼리 교류를 위해 바로 변경할 수 도록 컴포넌트를 살려 놓습니다.
            GameRule.CharacterOutlineOnOff(spawningObject.gameObject, (GameConfig.instance.optionGraphicQuality != 0) ? true : false);

            if (objectType == StageObjectType.MapItem)
            {
                spawningObject.OnDieEvent += OnUsingItem;
                spawningObject.OnDeadEvent += OnUsedMember;
            }

            if (isCallStartGame)
                spawningObject.StartGame();

            DungeonType type = (DungeonType)(byte)(DungeonManager.instance.curDungeon == null ? 0 : DungeonManager.instance.curDungeon.dgType);
            if (type == DungeonType.GuildRaid)
            {
                if (objectType != StageObjectType.Player)
                {
                    OnRegisterMissionMemberHandler handler = OnRegisterSpawnMemberEvent;
                    if (handler != null)
                        handler(objectType, spawningObject);

                    EventGenerator.instance.UpdateTriggerRegisterCharacter(objectType, spawningObject);
                    if (spawningObject.gametag.IsEqualTagName("Boss") == true)
                    {
                        spawningObject.OnGuildRaidScoreEvent += OnGuildRaidAddPoint;
                        spawningObject.OnDieEvent += OnGuildRaidScoreDyingEvent;
                    }
                }
            }
            else
            {
                // World boss scoring is hooked here the same way as in the direct creation path.
                if (type == DungeonType.WorldBoss) {
                    if (objectType != StageObjectType.Player) {
                        if (spawningObject.gametag.IsContainName("Boss") == true) {
                            spawningObject.SetWorldBossRaidScoreOffset();
                            spawningObject.OnWorldBossRaidScoreEvent += OnWorldBossRaidAddPoint;
                        } else if (objectType == StageObjectType.Monster) {
                            spawningObject.OnWorldBossRaidScoreEvent += OnWorldBossRaidAddPoint;
                        }
                    }
                }

                OnRegisterMissionMemberHandler handler = OnRegisterSpawnMemberEvent;
                if (handler != null)
                    handler(objectType, spawningObject);
                EventGenerator.instance.UpdateTriggerRegisterCharacter(objectType, spawningObject);
            }
        }
        #endregion 

        // The callback runs last, so the receiver sees an object that is already placed, started
        // and registered, or null when creation failed; the extra SpawningObjectParameters list is
        // passed through unchanged.
        if (onCompleteSpawningObject != null)
            onCompleteSpawningObject(spawningObject, additionalData);
    }

    #region public fn
    /// <summary>
    /// 던전패시브스킬이 가능한 스테이지인지 확인(GuildMission, Nightmare, Chaos, TOG event, Defense)
    /// </summary>
    /// <returns>가능여부</returns>
    public bool IsEnableDungeonPassiveSkillStage()
    {
        // Reads the instance's own stageType; any type not listed, DefenseNormal included, returns
        // false.
        if (GameStageType.GuildRaidDungeon == stageType
            || GameStageType.NightMare == stageType
            || GameStageType.TicketDungeon == stageType
            || GameStageType.TowerOfGodEventDungeon == stageType
            || GameStageType.Defense == stageType
            )
        {
            return true;
        }

        return false;
    }

    public bool IsShowCampTurnDungeon()
    {
        // The first test relies on enum order: every GameStageType declared from PVP through
        // GuildMatch counts, so reordering the enum changes the result. NightMare shows only while
        // currentCamp's turn belongs to the Player camp, which needs currentCamp to be set.
        if (((GameStage.instance.stageType >= GameStageType.PVP) && (GameStage.instance.stageType <= GameStageType.GuildMatch))
            || GameStageType.GuildRaidDungeon == GameStage.instance.stageType
            || (GameStageType.NightMare == GameStage.instance.stageType && GameCampType.Player == currentCamp.turnType)
            || GameStageType.WorldBoss == GameStage.instance.stageType
            || GameStageType.TicketDungeon == GameStage.instance.stageType
            || GameStageType.TowerOfGodEventDungeon == GameStage.instance.stageType
            || GameStageType.DefenseNormal == GameStage.instance.stageType
            )
        {
           
            return true;
        }

        return false;
    }

    /// <summary>
    /// 스테이지(단계별) 스코어 테이블 유무 확인하는 함수
    /// </summary>
    /// <returns>보여줌 여부</returns>
    public bool IsShowStageTableDungeon()
    {
        // Only Defense has a per-step table; DefenseNormal returns false here even though it shows
        // the score table.
        if (instance.stageType == GameStageType.Defense) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 스코어 테이블(현재 킬 수/시간) 유무 확인하는 함수
    /// </summary>
    /// <returns>보여줌 여부</returns>
    public bool IsShowScoreTableDungeon()
    {
        // Uses the same PVP-to-GuildMatch range as the camp-turn check, plus the Defense, ticket,
        // tower event and normal defense stages.
        if ((GameStage.instance.stageType >= GameStageType.PVP) && (GameStage.instance.stageType <= GameStageType.GuildMatch))
        {
            return true;
        }
        else if (GameStage.instance.stageType == GameStageType.Defense
            || GameStageType.TicketDungeon == GameStage.instance.stageType
            || GameStageType.TowerOfGodEventDungeon == GameStage.instance.stageType
            || GameStageType.DefenseNormal == GameStage.instance.stageType
            )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 로드 스킬 던전인지 확인 하는 함수
    /// </summary>
    public bool IsLordSkillDungeon()
    {
        // The same set as the score-table check, with DimensionBreak added.
        if ((GameStage.instance.stageType >= GameStageType.PVP && GameStage.instance.stageType <= GameStageType.GuildMatch)
            || GameStageType.Defense == GameStage.instance.stageType
            || GameStageType.TicketDungeon == GameStage.instance.stageType
            || GameStageType.TowerOfGodEventDungeon == GameStage.instance.stageType
            || GameStageType.DefenseNormal == GameStage.instance.stageType
            || GameStageType.DimensionBreak == GameStage.instance.stageType
            )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 길드 스킬 던전인지 확인 하는 함수
    /// </summary>
    public bool IsGuildSkillDungeon()
    {
        if (GameStageType.GuildRaidDungeon == GameStage.instance.stageType)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 수호석 스킬 던전인지 확인하는 함수
    /// </summary>
    public bool IsCrystalSkillDungeon()
    {
        if (GameStage.instance.stageType == GameStageType.WorldBoss)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 부활이 가능한 던전인지 확인하는 함수
    /// </summary>
    public bool IsReserrectionDungeon()
    {
        // && binds tighter than ||, so the test-room exclusion applies only to
        // TowerOfGodEventDungeon; the other listed types qualify on type alone.
        if (stageType == GameStageType.CreatureLord
            || stageType == GameStageType.DailyDungeon
            || stageType == GameStageType.ChallengeIsland
            || stageType == GameStageType.TowerOfGodEventDungeon && !GameRule.IsTogTestRoom(DungeonManager.instance.curDungeon)
            || stageType == GameStageType.DefenseNormal
            )
        {
            if (DungeonManager.instance != null)
            {
                // A qualifying stage still forbids revival when the current mission has both
                // submissionNo and reviveOff passing Global.IsValidValue; with no mission data,
                // revival stays allowed.
                MissionData missionData = MissionDataManager.GetData(DungeonManager.instance.curDungeonId);
                if (missionData != null && Global.IsValidValue(missionData.submissionNo) && Global.IsValidValue(missionData.reviveOff))
                {
                    return false;
                }
            }
            
            return true;
        }

        return false;
    }
    #endregion
}
