using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The snapshot of the battle in progress, kept on the device so that a battle cut off (the game
/// closed, the network lost) can be resumed or closed after a restart. It has two parts, saved
/// with ES2 as JSON beside the last result packet (Global.tagSave's file): the basis, taken when
/// the battle starts (dungeon, key, lord gauge, defense and world boss values), which is enough to
/// send a cancellation result; and the in-game part, which GameStage restores the stage from and
/// which a battle saves as it goes. The basis can exist without the in-game part. A handled result
/// destroys both; a failed key check too.
/// </summary>
public class GameSnapShotSystem
{
    public static GameSnapShotSystem instance = new GameSnapShotSystem();

    /// <summary>
    /// The version of the snapshot's saved form. A snapshot saved in another form is not read,
    /// and EnsureNewFileFormat deletes it.
    /// </summary>
    public const int fileFormatVersion = 1;

    public const string tagBasisSnapInfo = "SaveData.txt?tag=snapShotBasis";
    public const string tagInGameSnapInfo = "SaveData.txt?tag=snapShotInGame";
    public const string tagFileFormat = "SaveData.txt?tag=snapShotFormat";

    /// <summary>
    /// Basis of the battle; never null (an empty one when there is no snapshot).
    /// </summary>
    public BasisSnapInfo basisSnapInfo = new BasisSnapInfo();

    /// <summary>
    /// In-game part; null when none is loaded (none saved, or unloaded after the restore).
    /// </summary>
    public InGameSnapInfo inGameSnapInfo;

    /// <summary>
    /// Starts with what the device holds, so that a battle cut off before a restart can still be
    /// resumed or closed.
    /// </summary>
    public GameSnapShotSystem()
    {
        LoadSnapShot();
    }

    /// <summary>
    /// Values of the battle taken when it starts: lordUser_dungeonKey is the lord's dungeon key,
    /// lordData_lordGauge the lord gauge, lordUser_dungeonID the dungeon played. defenseBasis is
    /// set in defense dungeons only; worldBossRaidBasis is filled in world boss raids.
    /// </summary>
    public class BasisSnapInfo
    {
        public int lordUser_dungeonKey;
        public int lordData_lordGauge;
        public int lordUser_dungeonID;
        public DefenseBasisSnapInfo defenseBasis;
        public WorldBossRaidBasisSnapInfo worldBossRaidBasis = new WorldBossRaidBasisSnapInfo();

        /// <summary>
        /// Defense dungeon: defenseData is null until a wave has been cleared.
        /// </summary>
        public class DefenseBasisSnapInfo
        {
            public DefenseDataSnapInfo defenseData;
        }

        public class DefenseDataSnapInfo
        {
            /// <summary>
            /// The last wave cleared, the score a cancelled defense reports.
            /// </summary>
            public int lastClearedWaveCount;
        }

        /// <summary>
        /// World boss raid: the cycle, the points earned so far and the ship's HP.
        /// </summary>
        public class WorldBossRaidBasisSnapInfo
        {
            public int cycleNo;
            public long addPoint;
            public int currentShipHp;
        }
    }

    /// <summary>
    /// Everything needed to resume a battle where it stopped: the stage objects, tile and score
    /// state, play settings and whose turn it was. It is saved with ES2 as plain fields, so it holds
    /// names (tile and tag names, ids) rather than scene objects; GameStage looks them up again on
    /// restore.
    /// </summary>
    public class InGameSnapInfo
    {
        public List<StageObjectSnapInfo> stageObjects = new List<StageObjectSnapInfo>();
        public StageMiscSnapInfo stageMisc = new StageMiscSnapInfo();
        public PlayConfigSnapInfo playConfig = new PlayConfigSnapInfo();
        public PlayResumeSnapInfo playResume = new PlayResumeSnapInfo();

        /// <summary>
        /// Skill effects in force from guild skills (guild raid), crystal skills (world boss) and
        /// lord skills (other stages).
        /// </summary>
        public List<StageObjectSnapInfo.StatusEffectSnapInfo> guildSkillIEffectList = new List<StageObjectSnapInfo.StatusEffectSnapInfo>();
        public List<StageObjectSnapInfo.StatusEffectSnapInfo> crystalSkillIEffectList = new List<StageObjectSnapInfo.StatusEffectSnapInfo>();
        public List<StageObjectSnapInfo.StatusEffectSnapInfo> lordSkillInfluences = new List<StageObjectSnapInfo.StatusEffectSnapInfo>();

        public class PlayConfigSnapInfo
        {
            public float playSpeedScale = 1.0f;
            public bool isAutoPlay;
            public bool isAutoLordSkill;
        }

        /// <summary>
        /// Turn state. Camp and member indices are relative to the camp order after the swap done
        /// when the opponent moved first.
        /// </summary>
        public class PlayResumeSnapInfo
        {
            public GameCampType firstTurnCamp;
            public byte currentTurnNo;
            public int currentCampIndex;
            public int currentCampMemberIndex;
            public int opponentCampMemberIndex;
            public int currentCampLastRemovedMemberIndex;
            public int opponentCampLastRemovedMemberIndex;
            public int currentCampStartMemberCount;
            public int opponentCampStartMemberCount;
            public int currentFixedSeed;
        }

        /// <summary>
        /// One object on the stage (hero, monster, map object or item).
        /// </summary>
        public class StageObjectSnapInfo
        {
            public SpawnSnapInfo spawn = new SpawnSnapInfo();
            public StatsSnapInfo stats = new StatsSnapInfo();
            public StatChangeSetsSnapInfo statChangeSets = new StatChangeSetsSnapInfo();
            public List<StatusEffectSnapInfo> statusEffects = new List<StatusEffectSnapInfo>();
            public AISnapInfo aiData = new AISnapInfo();
            public List<SkillSnapInfo> skillInfoList = new List<SkillSnapInfo>();

            /// <summary>
            /// How to spawn the object again.
            /// </summary>
            public class SpawnSnapInfo
            {
                public StageObjectType stageObjectType;
                public int dataId;
                /// <summary>
                /// instanceId of the hero's inventory data; -1 when the object has none.
                /// </summary>
                public long creatureIdForItemData = -1;
                public string spawnTileName;
                public DirectionType directionType;
                public float spawningScale = 1.0f;
                public string tagName;
                /// <summary>
                /// Set for objects spawned by a skill or event rather than by the map.
                /// </summary>
                public SpecialSpawnSnapInfo specialSpawnData;

                public string lastPositionTileName;
                public int lastActiveSkillId;
                public bool haveStayHistory;
                public bool diableRoatate;
            }

            /// <summary>
            /// The SpawnContainerAdditionalData of a special spawn. spawnType, creatureType and
            /// aIStateDataType hold their enums as numbers.
            /// </summary>
            public class SpecialSpawnSnapInfo
            {
                public int spawnType;
                public int creatureType;
                public int creatureId;
                public string creatureSpawnTileName;
                public DirectionType creatureDirectionType;
                public string creatureParentTagName;
                public int creatureCreatedCount;
                public string teleportTileName;
                public int teleportInTurn;
                public int aIStateDataType;
                /// <summary>
                /// Extra level and skill level of infinity dungeon monsters.
                /// </summary>
                public int infinityLevel;
                public int infinitySkillLevel;
                public int raidAIData;
            }

            /// <summary>
            /// Stats at the time of the snapshot. phase* are stat multipliers; a value below 0.001
            /// counts as unset (1.0).
            /// </summary>
            public class StatsSnapInfo
            {
                public int level;
                public int exp;
                public int maxHp;
                public int hp;
                public int maxMp;
                public int mp;
                public bool awakeningSkillUsed;

                public int maxStartHP;
                public int maxStartMP;
                public int startAP;
                public float startDR;
                public float startDGR;
                public float startHR;
                public float startCR;
                public float startMastery;
                public int startMovingRange;
                public float startCAR;
                public float startCADR;

                public float phaseAP;
                public float phaseDR;
                public float phaseDGR;
                public float phaseHR;
                public float phaseCR;
                public float phaseMastery;
                public float phaseMovePoint;
                public float phaseMPRegen;
                public float phaseCAR;
                public float phaseCADR;
            }

            /// <summary>
            /// HP history of the object; hpInitValue is -1 when the history starts with the
            /// restore entry.
            /// </summary>
            public class StatChangeSetsSnapInfo
            {
                public List<StatChangeSet.Change> hpChangeSet = new List<StatChangeSet.Change>();
                public int hpInitValue;
            }

            /// <summary>
            /// Status effect on the object. The caster and the copied buff's caster are named by
            /// their tiles (a null copyBuffSkillCasterTileName means not copied); skillFromType and
            /// containerType hold their enums as numbers.
            /// </summary>
            public class StatusEffectSnapInfo
            {
                public int containerType;
                public int skillId;
                public int rootSkillId;
                public string skillCasterTileName;
                public int effectIndex;
                public float effectPower;
                public int turnNo;
                public bool isInvoked;
                public int conditionCount;
                public int skillFromType;
                public bool isCopiedEffect;
                public int copyBuffSkillId;
                public string copyBuffSkillCasterTileName;
                public string trapTileName;
            }

            /// <summary>
            /// AI state; each AI kind reads its own fields.
            /// </summary>
            public class AISnapInfo
            {
                public int MonsterAI_preUsedSkillIndex = -1;
                public int MonsterBossAI_reserveNextUsingSkillIndex = -1;
                public int GuildRaidMonster_ProgressTurn;
                public int GuildRaidMonster_NextAIIndex;
                public bool IsFindTargetTile;
            }

            public class SkillSnapInfo
            {
                public int skillId;
                public int remainCoolTime;
            }
        }

        /// <summary>
        /// Stage state outside the objects: tiles, heroes that can be revived, tag, camera and
        /// scores.
        /// </summary>
        public class StageMiscSnapInfo
        {
            public List<ResurrectablePlayerSnapInfo> resurrectablePlayers = new List<ResurrectablePlayerSnapInfo>();
            public List<OccupyTileSnapInfo> occupiedTiles = new List<OccupyTileSnapInfo>();
            public List<SwitchTileSnapInfo> switchedTiles = new List<SwitchTileSnapInfo>();
            public List<MovingTypeChangedTileSnapInfo> TypeChangedTiles = new List<MovingTypeChangedTileSnapInfo>();
            /// <summary>
            /// Null when no tag was in progress.
            /// </summary>
            public TagStatusSnapInfo tagStatus;

            public string cameraTargetTileName;
            public int totalScore;
            public int abusingScore;
            public string statChangeTraceLog;
            public bool isDungeonToSendReplay;
            /// <summary>
            /// An AbusingScoreCauseKind as a number.
            /// </summary>
            public int hasAnotherIsueToSendReplay;

            /// <summary>
            /// A hero that died and can still be revived on its spawn tile.
            /// </summary>
            public class ResurrectablePlayerSnapInfo
            {
                public int dataId;
                public long creatureIdForItemData = -1;
                public string spawnTileName;
                public DirectionType directionType;
                public float spawningScale = 1.0f;
                public string tagName;
            }

            public class OccupyTileSnapInfo
            {
                public string tileName;
                public GameCampType occupyCampType;
            }

            /// <summary>
            /// A switch tile, checked by its prop sprite and whether it can be passed.
            /// </summary>
            public class SwitchTileSnapInfo
            {
                public string tileName;
                public string switchTileName;
                public bool isEnableMove;
            }

            /// <summary>
            /// A tile whose moving type a character changed for some turns; ownerPositionName is
            /// the tile of that character. ChangedMovingType holds the moving type as a number.
            /// </summary>
            public class MovingTypeChangedTileSnapInfo
            {
                public string tileName;
                public string switchTileName;
                public bool isEnableMove;
                public string ownerPositionName;
                public int ChangedMovingType;
                public int RemainingTurn;
            }

            /// <summary>
            /// Tag in progress; the character tagged out is kept as a stage object so it can be
            /// spawned again.
            /// </summary>
            public class TagStatusSnapInfo
            {
                public StageObjectSnapInfo tagOuttedOriginalCharacter;
            }
        }
    }

    /// <summary>
    /// Whether the device holds a snapshot (its basis, in the current form).
    /// </summary>
    public static bool IsExistSnapShot()
    {
        return ES2.Exists(tagBasisSnapInfo) && GetSavedFileFormat() == fileFormatVersion;
    }

    /// <summary>
    /// A battle starts: a new snapshot whose basis is the lord's dungeon key and gauge and the
    /// current dungeon, with no in-game part yet; it is saved at once. The defense and world boss
    /// managers add their values to basisSnapInfo and save again.
    /// </summary>
    public void CreateBasisSnapInfo()
    {
        basisSnapInfo = new BasisSnapInfo();
        basisSnapInfo.lordUser_dungeonKey = LordUserManager.instance.lordUser.dungeonKey;
        basisSnapInfo.lordData_lordGauge = LordUserManager.instance.lordData.lordGauge;
        basisSnapInfo.lordUser_dungeonID = DungeonManager.instance.curDungeonId;
        inGameSnapInfo = null;

        SaveSnapShot();
    }

    /// <summary>
    /// Saves the snapshot as it is now: the basis and, when there is one, the in-game part (a
    /// snapshot without one has its saved in-game part removed).
    /// </summary>
    public void SaveSnapShot()
    {
        ES2.Save<int>(fileFormatVersion, tagFileFormat);
        ES2.Save<string>(UtilFunc.JsonSerialize(basisSnapInfo), tagBasisSnapInfo);

        if (inGameSnapInfo != null)
            ES2.Save<string>(UtilFunc.JsonSerialize(inGameSnapInfo), tagInGameSnapInfo);
        else
            ES2.Delete(tagInGameSnapInfo);
    }

    /// <summary>
    /// Reads the snapshot the device holds. Returns false, with an empty basis and no in-game
    /// part, when there is none; a snapshot that cannot be read is destroyed.
    /// </summary>
    public bool LoadSnapShot()
    {
        basisSnapInfo = new BasisSnapInfo();
        inGameSnapInfo = null;

        if (!IsExistSnapShot())
            return false;

        try
        {
            BasisSnapInfo loadedBasis = UtilFunc.JsonDeserialize<BasisSnapInfo>(ES2.Load<string>(tagBasisSnapInfo));
            InGameSnapInfo loadedInGame = null;
            if (ES2.Exists(tagInGameSnapInfo))
                loadedInGame = UtilFunc.JsonDeserialize<InGameSnapInfo>(ES2.Load<string>(tagInGameSnapInfo));

            basisSnapInfo = loadedBasis ?? new BasisSnapInfo();
            inGameSnapInfo = loadedInGame;
        }
        catch (Exception e)
        {
            Debug.LogError("GameSnapShotSystem: the saved snapshot cannot be read and is destroyed. " + e.Message);
            DestroySnapShot();
            return false;
        }

        return true;
    }

    /// <summary>
    /// The stage has been restored from the in-game part: it is let go. The saved snapshot and the
    /// basis stay, the battle goes on.
    /// </summary>
    public void UnLoadSnapShot()
    {
        inGameSnapInfo = null;
    }

    /// <summary>
    /// The battle is over (its result handled) or cannot be resumed: the snapshot is deleted from
    /// the device and forgotten.
    /// </summary>
    public void DestroySnapShot()
    {
        DeleteSavedSnapShot();

        basisSnapInfo = new BasisSnapInfo();
        inGameSnapInfo = null;
    }

    /// <summary>
    /// Run at login before any server data: a snapshot saved in another form (by an earlier
    /// version of the game) or one that cannot be read is deleted, so that it is never resumed.
    /// </summary>
    public static void EnsureNewFileFormat()
    {
        if (!ES2.Exists(tagBasisSnapInfo) && !ES2.Exists(tagInGameSnapInfo))
            return;

        bool isReadable = GetSavedFileFormat() == fileFormatVersion && ES2.Exists(tagBasisSnapInfo);
        if (isReadable)
        {
            try
            {
                UtilFunc.JsonDeserialize<BasisSnapInfo>(ES2.Load<string>(tagBasisSnapInfo));
                if (ES2.Exists(tagInGameSnapInfo))
                    UtilFunc.JsonDeserialize<InGameSnapInfo>(ES2.Load<string>(tagInGameSnapInfo));
            }
            catch (Exception)
            {
                isReadable = false;
            }
        }

        if (isReadable)
            return;

        instance.DestroySnapShot();
    }

    private static int GetSavedFileFormat()
    {
        if (!ES2.Exists(tagFileFormat))
            return 0;

        try
        {
            return ES2.Load<int>(tagFileFormat);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    private static void DeleteSavedSnapShot()
    {
        ES2.Delete(tagBasisSnapInfo);
        ES2.Delete(tagInGameSnapInfo);
        ES2.Delete(tagFileFormat);
    }
}
