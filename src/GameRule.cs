using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's rules and clocks.
/// </summary>
public class GameRule
{
    public static readonly GameRule instance = new GameRule();

    private static double _startSecond;
    private static float _startRealtime;

    /// <summary>
    /// Seconds since DateTime's zero point at the moment it was set (the server time at login).
    /// </summary>
    public static double startSecond
    {
        get { return _startSecond; }
        set
        {
            _startSecond = value;
            _startRealtime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// startSecond moved on by the time that has passed since it was set; before any login it
    /// counts from the start of the game.
    /// </summary>
    public static double totalSecond
    {
        get { return _startSecond + (Time.realtimeSinceStartup - _startRealtime); }
    }

    /// <summary>
    /// Seed of the battle's random rolls. A resumed battle restores the saved one, so the rolls
    /// after the resume follow the saved sequence.
    /// </summary>
    public static int fixedSeed;

    #region Rule values
    /// <summary>
    /// Highest hero grade; a hero at it is reborn no further and may break its level limit.
    /// </summary>
    public const int MaxCreatureGrade = 6;

    /// <summary>
    /// A creature id is its six-digit hex code: the first digit the category, the next four the
    /// creature's number and the last its grade form (e.g. 0x100102: hero, number 0x0010, form 2).
    /// Ids that differ only in the last digit are grades of the same creature.
    /// </summary>
    public const int HeroCategory = 1;
    public const int LordCategory = 3;

    /// <summary>
    /// Combat power shares: a hero's own growth, then what it wears.
    /// </summary>
    public const int PowerPerHeroLevel = 10;
    public const int PowerPerHeroGrade = 100;
    public const int PowerPerSkillLevel = 5;
    public const int PowerPerPassiveLevel = 5;
    public const int PowerPerEquipGrade = 40;
    public const int PowerPerEquipQuality = 20;
    public const int PowerPerSecreteGrade = 20;
    public const int PowerPerEnchant = 10;
    public const int PowerPerOption = 15;
    public const int PowerPerRuneGrade = 30;
    public const int PowerPerSoulGear = 50;
    public const int PowerPerSoulGearEnchant = 20;
    public const int PowerPerPotential = 10;
    public const int PowerPerPotentialGrade = 20;
    public const int PowerPerPotentialPhase = 15;
    public const int PowerPerPotentialLevel = 5;
    /// <summary>
    /// Costume stats: HP and MP count one power per this many points, rate stats (fractions) are
    /// multiplied by PowerPerCostumeRate.
    /// </summary>
    public const int CostumePointsPerPower = 10;
    public const int PowerPerCostumeRate = 1000;
    public const int PowerPerMovePoint = 10;
    public const int PowerPerMpRegen = 5;

    /// <summary>
    /// A monster used as an ingredient gives this much EXP per level; an EXP monster gives
    /// ExpMonsterMultiplier times that, and a monster of the job asked for half as much again.
    /// </summary>
    public const int MonsterExpPerLevel = 100;
    public const int ExpMonsterMultiplier = 3;
    public const int MonsterSellGoldPerLevel = 50;
    /// <summary>
    /// The monster of the coocoo dungeon (utilization 1, the CuCu of MonsterDetailPopup).
    /// </summary>
    public const int CuCuUtilization = 1;

    public const int MinUserIDLength = 4;
    public const int MaxUserIDLength = 12;
    public const int MinNickNameLength = 2;
    public const int MaxNickNameLength = 12;
    public const int MinGuildNameLength = 2;
    public const int MaxGuildNameLength = 12;

    public const int AdultAge = 20;
    public const int MinBirthYear = 1900;

    /// <summary>
    /// Shop products (hex codes) that sell one battle or support mastery point for jewels.
    /// </summary>
    public const string BattlePointShopCode = "380002";
    public const string UtilPointShopCode = "380003";

    /// <summary>
    /// Comment voice a lord says when its model is touched in the lord menu.
    /// </summary>
    public const int AppealCommentId = 100;

    /// <summary>
    /// NGUI colour tags of a gain and a loss.
    /// </summary>
    public const string GainColor = "[58FFB2]";
    public const string LossColor = "[F7636A]";
    #endregion

    #region Tables
    /// <summary>
    /// A row of Tables/MenuLockTable.json: the menu (a MenuLockType name) that opens once the
    /// dungeon dgId is cleared. A menu without a row is always open.
    /// </summary>
    public class MenuLockTable
    {
        public string menuLockType;
        public int dgId;
    }

    /// <summary>
    /// A row of Tables/DungeonMissionTable.json: one mission of a dungeon, what it asks (a
    /// DungeonMissionType name), the creature whose gene it gives and the monster it gives (-1 for
    /// none).
    /// </summary>
    public class DungeonMissionTable
    {
        public int dgId;
        public int missionNo;
        public string missionType;
        public int geneId = -1;
        public int monsterId = -1;
    }

    /// <summary>
    /// A row of Tables/MenuCostTable.json: the currencies (RewardType names) the lord info bar
    /// shows, slot by slot, while a menu (a MenuType name) is open.
    /// </summary>
    public class MenuCostTable
    {
        public string menuType;
        public List<string> costTypes;
    }

    /// <summary>
    /// A row of Tables/MaterialItemTable.json: an item that is a smelt material (smeltType, a
    /// SmeltMaterialType) or an option change stone (optionChangeStoneType, an
    /// OptionChangeStoneType); 0 where it is not.
    /// </summary>
    public class MaterialItemTable
    {
        public int itemId;
        public int smeltType;
        public int optionChangeStoneType;
    }

    /// <summary>
    /// A row of Tables/CommentVoiceTable.json: the voice a creature says for a comment; creatureId
    /// 0 is said by any creature without its own row.
    /// </summary>
    public class CommentVoiceTable
    {
        public int commentId;
        public int creatureId;
        public string voiceName;
    }

    /// <summary>
    /// A row of Tables/SideMenuLinkTable.json: the web page a side menu entry (by its menuOrder)
    /// opens in the browser.
    /// </summary>
    public class SideMenuLinkTable
    {
        public int menuOrder;
        public string url;
    }

    private static MenuLockTable[] _menuLockTable;
    private static DungeonMissionTable[] _dungeonMissionTable;
    private static MenuCostTable[] _menuCostTable;
    private static MaterialItemTable[] _materialItemTable;
    private static CommentVoiceTable[] _commentVoiceTable;
    private static SideMenuLinkTable[] _sideMenuLinkTable;

    public static MenuLockTable[] menuLockTable
    {
        get { return _menuLockTable ?? (_menuLockTable = GameTable.Load<MenuLockTable>("MenuLockTable")); }
    }

    public static DungeonMissionTable[] dungeonMissionTable
    {
        get { return _dungeonMissionTable ?? (_dungeonMissionTable = GameTable.Load<DungeonMissionTable>("DungeonMissionTable")); }
    }

    public static MenuCostTable[] menuCostTable
    {
        get { return _menuCostTable ?? (_menuCostTable = GameTable.Load<MenuCostTable>("MenuCostTable")); }
    }

    public static MaterialItemTable[] materialItemTable
    {
        get { return _materialItemTable ?? (_materialItemTable = GameTable.Load<MaterialItemTable>("MaterialItemTable")); }
    }

    public static CommentVoiceTable[] commentVoiceTable
    {
        get { return _commentVoiceTable ?? (_commentVoiceTable = GameTable.Load<CommentVoiceTable>("CommentVoiceTable")); }
    }

    public static SideMenuLinkTable[] sideMenuLinkTable
    {
        get { return _sideMenuLinkTable ?? (_sideMenuLinkTable = GameTable.Load<SideMenuLinkTable>("SideMenuLinkTable")); }
    }

    /// <summary>
    /// The comment voice said last, null before any.
    /// </summary>
    public static CommentVoiceTable playingCommentVoice;

    private static T ParseEnum<T>(string name, T fallback) where T : struct
    {
        T value;
        if (string.IsNullOrEmpty(name) == false && Enum.TryParse(name, out value))
            return value;
        return fallback;
    }
    #endregion

    #region Creature numbering
    /// <summary>
    /// What a creature id says about the creature (see HeroCategory): numbering is the id without
    /// its grade form, shared by every grade of the creature; jobType comes from the creature
    /// table.
    /// </summary>
    public class CreatureNumberingInfo
    {
        public int creatureId;
        public int category;
        public int numbering;
        public int grade;
        public JobType jobType;

        /// <summary>
        /// True when both ids are the same creature, at any grade.
        /// </summary>
        public bool IsSameCreature(CreatureNumberingInfo other)
        {
            return other != null && numbering == other.numbering;
        }
    }

    public static CreatureNumberingInfo GetCreatureNumbering(int creatureId)
    {
        CreatureNumberingInfo info = new CreatureNumberingInfo();
        info.creatureId = creatureId;
        info.category = (creatureId >> 20) & 0xF;
        info.numbering = creatureId >> 4;
        info.grade = creatureId & 0xF;

        CreatureData data = CreatureDataManager.GetData(creatureId);
        info.jobType = data != null ? (JobType)data.creatureType : JobType.None;
        return info;
    }

    public static bool IsSameCreature(int creatureId, int otherCreatureId)
    {
        return GetCreatureNumbering(creatureId).IsSameCreature(GetCreatureNumbering(otherCreatureId));
    }

    /// <summary>
    /// The id of the same creature at another grade form.
    /// </summary>
    public static int GetCreatureID(int creatureId, int grade)
    {
        return (creatureId & ~0xF) | (grade & 0xF);
    }

    /// <summary>
    /// True for the creature ids of lords (either look), whose costumes belong to the lord.
    /// </summary>
    public bool IsLordTableID(int creatureId)
    {
        return GetCreatureNumbering(creatureId).category == LordCategory;
    }
    #endregion

    #region Sprites and models
    /// <summary>
    /// The icon sprite of variant n of a creature: "&lt;icon&gt;_v&lt;n&gt;", in place of the variant the
    /// name carries already (e.g. "hero_1001" or "hero_1001_v1" with 5 gives "hero_1001_v5").
    /// </summary>
    public static string ChangeCreatureSpriteName(string spriteName, int variant)
    {
        if (string.IsNullOrEmpty(spriteName))
            return string.Empty;

        return StripVariant(spriteName) + "_v" + variant;
    }

    /// <summary>
    /// Illustration n of a creature: "&lt;icon&gt;_illust_n". A name that is an illustration already
    /// keeps its icon part, so converting twice gives the same name.
    /// </summary>
    public static string GetCreatureIllustSpriteName(string iconName, int illustIndex)
    {
        if (string.IsNullOrEmpty(iconName))
            return string.Empty;

        return StripIllust(iconName) + "_illust_" + illustIndex;
    }

    public static string GetCreatureIllustSpriteName(string iconName, CreatureIllustType illustType)
    {
        if (string.IsNullOrEmpty(iconName))
            return string.Empty;

        switch (illustType)
        {
            case CreatureIllustType.IllustMini:
                return StripIllust(iconName) + "_illust_mini";
            default:
                return GetCreatureIllustSpriteName(iconName, (int)illustType);
        }
    }

    private static string StripIllust(string name)
    {
        int index = name.IndexOf("_illust", StringComparison.Ordinal);
        return index >= 0 ? name.Substring(0, index) : name;
    }

    private static string StripVariant(string name)
    {
        int index = name.LastIndexOf("_v", StringComparison.Ordinal);
        if (index <= 0 || index + 2 >= name.Length)
            return name;

        for (int i = index + 2; i < name.Length; i++)
        {
            if (char.IsDigit(name[i]) == false)
                return name;
        }
        return name.Substring(0, index);
    }

    /// <summary>
    /// Turns a character's outline on or off. The outline component stays on the character
    /// either way, so it can be switched again during play.
    /// </summary>
    public static void CharacterOutlineOnOff(GameObject character, bool isOn)
    {
        if (character == null)
            return;

        CharacterOutline outline = character.GetComponent<CharacterOutline>();
        if (outline == null)
            outline = character.AddComponent<CharacterOutline>();

        outline.SetOutline(isOn);
    }

    /// <summary>
    /// The lord says comment voice commentId.
    /// </summary>
    public static void PlayCommentVoice(int commentId)
    {
        LordData lordData = LordUserManager.instance.lordData;
        PlayCommentVoice(lordData != null ? lordData.creatureData : null, commentId);
    }

    /// <summary>
    /// Plays the model's appeal animation and the creature's appeal comment. A touch while the
    /// animation still plays restarts it without a second voice.
    /// </summary>
    public static void PlayAppealAnimationAndCommentVoice(GameObject model, CreatureData creatureData)
    {
        bool wasPlaying = false;
        PrefabAnimationPlay animation = model != null ? model.GetComponent<PrefabAnimationPlay>() : null;
        if (animation != null)
        {
            wasPlaying = animation.isAnimating;
            animation.PlayAnimation();
        }

        if (wasPlaying == false)
            PlayCommentVoice(creatureData, AppealCommentId);
    }

    /// <summary>
    /// Says the creature's voice of the comment, or the one any creature says; false when the
    /// table has neither.
    /// </summary>
    private static bool PlayCommentVoice(CreatureData creatureData, int commentId)
    {
        CommentVoiceTable voice = null;
        foreach (CommentVoiceTable row in commentVoiceTable)
        {
            if (row.commentId != commentId)
                continue;

            if (creatureData != null && row.creatureId != 0 && IsSameCreature(row.creatureId, creatureData.creatureId))
            {
                voice = row;
                break;
            }
            if (row.creatureId == 0 && voice == null)
                voice = row;
        }

        if (voice == null)
            return false;

        playingCommentVoice = voice;
        Debug.Log("Comment voice: " + voice.voiceName);
        return true;
    }
    #endregion

    #region Regions and dungeons
    private static RegionType GetRegionType(int regionId)
    {
        RegionData region = RegionDataManager.GetData(regionId);
        return region != null ? (RegionType)region.regionType : RegionType.None;
    }

    public bool IsInfinityDungeon(int regionId)
    {
        return GetRegionType(regionId) == RegionType.InfinityDungeon;
    }

    public bool IsDefenseDungeon(int regionId)
    {
        return GetRegionType(regionId) == RegionType.Defense;
    }

    public bool IsNightmareDungeon(int regionId)
    {
        return GetRegionType(regionId) == RegionType.NightmareDungeon;
    }

    public bool IsTicketDungeon(int regionId)
    {
        return GetRegionType(regionId) == RegionType.TicketDungeon;
    }

    public bool IsTOGEventRegion(int regionId)
    {
        return GetRegionType(regionId) == RegionType.TOGEventDungeon;
    }

    public static bool IsWorldBossDungeon(int regionId)
    {
        return GetRegionType(regionId) == RegionType.WorldBossDungeon;
    }

    /// <summary>
    /// Daily dungeon and lost island regions list their dungeons in the dungeon list popup.
    /// </summary>
    public static bool IsPopupDungeonListRegiond(int regionId)
    {
        RegionType regionType = GetRegionType(regionId);
        return regionType == RegionType.DailyDungeon || regionType == RegionType.LostIsland;
    }

    /// <summary>
    /// The coocoo dungeon: a daily dungeon region one of whose dungeons gives the CuCu.
    /// </summary>
    public bool IsCoocooRegion(int regionId)
    {
        if (GetRegionType(regionId) != RegionType.DailyDungeon)
            return false;

        foreach (int dgId in GetDungeonIdsInRegion(regionId))
        {
            foreach (DungeonMissionTable mission in dungeonMissionTable)
            {
                if (mission.dgId != dgId || mission.monsterId <= 0)
                    continue;

                CreatureData monster = CreatureDataManager.GetData(mission.monsterId);
                if (monster != null && monster.utilization == CuCuUtilization)
                    return true;
            }
        }
        return false;
    }

    private static List<int> GetDungeonIdsInRegion(int regionId)
    {
        List<int> dungeonIds = new List<int>();
        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, true, true);
        if (routes != null)
        {
            foreach (RouteData route in routes)
                dungeonIds.Add(route.dgId);
        }
        return dungeonIds;
    }

    /// <summary>
    /// The kind of stage a region's dungeons are played as.
    /// </summary>
    public static GameStageType GetGameStageTypeFromRegionId(int regionId)
    {
        // The dimension break plays in the PVP arena region, which has no region kind of its own.
        if (regionId == (int)DungeonRegion.PVPDimensionBreak)
            return GameStageType.DimensionBreak;

        switch (GetRegionType(regionId))
        {
            case RegionType.Tutorial:
                return GameStageType.Tutorial;
            case RegionType.DailyDungeon:
                return GameStageType.DailyDungeon;
            case RegionType.LostIsland:
                return GameStageType.ChallengeIsland;
            case RegionType.InfinityDungeon:
                return GameStageType.InfinityDungeon;
            case RegionType.GuildRaid:
                return GameStageType.GuildRaidDungeon;
            case RegionType.Defense:
                return GameStageType.Defense;
            case RegionType.ArcadeDungeon:
                return GameStageType.ArcadeDungeon;
            case RegionType.NightmareDungeon:
                return GameStageType.NightMare;
            case RegionType.WorldBossDungeon:
                return GameStageType.WorldBoss;
            case RegionType.TicketDungeon:
                return GameStageType.TicketDungeon;
            case RegionType.TOGEventDungeon:
                return GameStageType.TowerOfGodEventDungeon;
            default:
                return GameStageType.Basic;
        }
    }

    /// <summary>
    /// Scenario (story) dungeons are the event type: they play a story and count as boss entries
    /// in the lists.
    /// </summary>
    public bool IsScenarioDungeonType(DungeonType dungeonType)
    {
        return dungeonType == DungeonType.Event;
    }

    public bool IsScenarioDungeonType(byte dungeonType)
    {
        return IsScenarioDungeonType((DungeonType)dungeonType);
    }

    public bool IsBossDungeonType(DungeonType dungeonType)
    {
        return dungeonType == DungeonType.Boss || dungeonType == DungeonType.GuildRaid || dungeonType == DungeonType.WorldBoss;
    }

    /// <summary>
    /// Dungeons whose clear gives no level-up or hero EXP: scenario dungeons, and the stubborn
    /// snail, which is settled peacefully once cleared.
    /// </summary>
    public static bool IsClearOnceDungeon(RegionType regionType, DungeonData dungeon)
    {
        if (dungeon == null)
            return false;

        return instance.IsScenarioDungeonType(dungeon.dgType) || regionType == RegionType.StubbornSnail;
    }

    /// <summary>
    /// Stamina one run of the dungeon costs.
    /// </summary>
    public static int GetDungeonCost(DungeonData dungeon)
    {
        return dungeon != null ? Math.Max(0, dungeon.costStamina) : 0;
    }

    /// <summary>
    /// True for a cleared dungeon and for one the route reaches: the first of its route, or one
    /// whose dungeon before it is cleared. A dungeon without a route is not reached.
    /// </summary>
    public static bool CheckDungeonClearOrRoute(int dgId)
    {
        if (DungeonManager.instance.isClearDungeon(dgId))
            return true;

        RouteData route = RouteDataManager.GetRouteAtDungeonId(dgId);
        if (route == null)
            return false;

        if (route.predgId <= 0)
            return true;

        return DungeonManager.instance.isClearDungeon(route.predgId);
    }

    public static bool PossibleEnterDungeon(int dgId)
    {
        if (DungeonDataManager.GetData(dgId) == null)
            return false;

        return CheckDungeonClearOrRoute(dgId);
    }

    /// <summary>
    /// A region may be entered when one of its dungeons may be.
    /// </summary>
    public static bool PossibleEnterRegion(int regionId)
    {
        if (RegionDataManager.GetData(regionId) == null)
            return false;

        foreach (int dgId in GetDungeonIdsInRegion(regionId))
        {
            if (CheckDungeonClearOrRoute(dgId))
                return true;
        }
        return false;
    }

    /// <summary>
    /// A region is new while the furthest dungeon the player may enter there has not been
    /// played; a daily dungeon region only while its event runs.
    /// </summary>
    public static bool isNewRegion(RegionType regionType, int regionId)
    {
        if (regionType == RegionType.DailyDungeon && EventManager.instance.IsValidEventRegion(regionId, out _) == false)
            return false;

        int lastDungeonId = DungeonManager.instance.GetLastPossibleDungeonInRegion(regionId, true);
        if (lastDungeonId <= 0)
            return false;

        return DungeonManager.instance.IsPlayedDungeon(lastDungeonId) == false;
    }

    /// <summary>
    /// The dungeon whose clear opens the menu; -1 for a menu that is always open.
    /// </summary>
    public static int GetDungeonIDAsOpenMenu(MenuLockType menuLockType)
    {
        string name = menuLockType.ToString();
        MenuLockTable row = Array.Find(menuLockTable, element => element.menuLockType == name);
        return row != null ? row.dgId : -1;
    }

    /// <summary>
    /// Whether the menu is open: its dungeon is cleared, it needs none, or (passDuringTutorial)
    /// a tutorial is in progress. showMessage tells a locked menu's notice as an alarm.
    /// </summary>
    public static bool CanOpenMenuByDungeonClear(MenuLockType menuLockType, bool passDuringTutorial = false, bool showMessage = false)
    {
        if (passDuringTutorial && TutorialManager.instance.curTutorialState != TutorialNumbering.None)
            return true;

        int dgId = GetDungeonIDAsOpenMenu(menuLockType);
        if (dgId <= 0 || DungeonManager.instance.isClearDungeon(dgId))
            return true;

        if (showMessage)
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(menuLockType));
        return false;
    }

    private static List<DungeonMissionTable> GetMissions(int dgId)
    {
        List<DungeonMissionTable> missions = new List<DungeonMissionTable>(Array.FindAll(dungeonMissionTable, row => row.dgId == dgId));
        missions.Sort((a, b) => a.missionNo.CompareTo(b.missionNo));
        return missions;
    }

    /// <summary>
    /// What the dungeon's first mission asks; None for a dungeon without missions.
    /// </summary>
    public static DungeonMissionType GetDungeonMissionType(int dgId)
    {
        List<DungeonMissionTable> missions = GetMissions(dgId);
        return missions.Count > 0 ? ParseEnum(missions[0].missionType, DungeonMissionType.None) : DungeonMissionType.None;
    }

    /// <summary>
    /// The first creature gene the dungeon's missions give, in mission order, and the dungeon
    /// giving it; -1 for both when none does.
    /// </summary>
    public static int GetGeneIDInDungeonAllMission(int dgId, out int geneDungeonId)
    {
        foreach (DungeonMissionTable mission in GetMissions(dgId))
        {
            if (mission.geneId > 0)
            {
                geneDungeonId = mission.dgId;
                return mission.geneId;
            }
        }

        geneDungeonId = -1;
        return -1;
    }

    /// <summary>
    /// The dungeon to fetch a monster from: of the dungeons giving it, the last (in table order)
    /// the player may enter, else the first; -1 when no dungeon gives it.
    /// </summary>
    public static int GetDungeonIDAsGetMonster(int monsterCreatureId)
    {
        int firstDungeonId = -1;
        int possibleDungeonId = -1;
        foreach (DungeonMissionTable mission in dungeonMissionTable)
        {
            if (mission.monsterId <= 0 || IsSameCreature(mission.monsterId, monsterCreatureId) == false)
                continue;

            if (firstDungeonId < 0)
                firstDungeonId = mission.dgId;
            if (PossibleEnterDungeon(mission.dgId))
                possibleDungeonId = mission.dgId;
        }
        return possibleDungeonId > 0 ? possibleDungeonId : firstDungeonId;
    }

    /// <summary>
    /// How many difficulty marks to light and the tier, from the team's combat power against the
    /// dungeon's recommended one: at least the recommended power is easy (1 mark), at least 80%
    /// of it normal (2), less hard (3).
    /// </summary>
    public void GetMissionCombat(int teamCombatPower, int recommendedCombatPower, out int levelCount, out MissionLevel difficulty)
    {
        long team = teamCombatPower;
        long recommended = recommendedCombatPower;
        if (recommended <= 0 || team >= recommended)
        {
            difficulty = MissionLevel.Easy;
            levelCount = 1;
        }
        else if (team * 100 >= recommended * 80)
        {
            difficulty = MissionLevel.Normal;
            levelCount = 2;
        }
        else
        {
            difficulty = MissionLevel.Hard;
            levelCount = 3;
        }
    }

    /// <summary>
    /// The tower of god event level a dungeon is listed under (its miNo); Max for a dungeon that
    /// is not in an event region.
    /// </summary>
    public DungeonTOGEventLevelType GetDungeonTOGEventLevelType(int dgId)
    {
        DungeonData dungeon = DungeonDataManager.GetData(dgId);
        if (dungeon == null || IsTOGEventRegion(dungeon.regionId) == false)
            return DungeonTOGEventLevelType.Max;

        if (dungeon.miNo >= (int)DungeonTOGEventLevelType.Max)
            return DungeonTOGEventLevelType.Max;

        return (DungeonTOGEventLevelType)dungeon.miNo;
    }

    /// <summary>
    /// Test rooms are the hidden (event mission) dungeons of the tower of god event regions.
    /// </summary>
    public static bool IsTogTestRoom(DungeonData dungeon)
    {
        if (dungeon == null)
            return false;

        return instance.IsTOGEventRegion(dungeon.regionId) && dungeon.dgType == (byte)DungeonType.EventMission;
    }

    /// <summary>
    /// The test rooms of one event level, in route order.
    /// </summary>
    public int[] GetEventTowerTestroomByLevel(DungeonTOGEventLevelType level)
    {
        List<int> testRooms = new List<int>();
        List<RegionData> regions = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.TOGEventDungeon, false);
        if (regions != null)
        {
            foreach (RegionData region in regions)
            {
                foreach (int dgId in GetDungeonIdsInRegion(region.regionId))
                {
                    DungeonData dungeon = DungeonDataManager.GetData(dgId);
                    if (IsTogTestRoom(dungeon) && GetDungeonTOGEventLevelType(dgId) == level)
                        testRooms.Add(dgId);
                }
            }
        }
        return testRooms.ToArray();
    }
    #endregion

    #region Combat power
    /// <summary>
    /// A hero's combat power: its level, grade and skills, its potentials and what it wears
    /// (equipment, runes, costume, soul gears). isSave keeps it as the hero's combatPower.
    /// </summary>
    public static int GetCombatPower(InventoryCreatureData creature, bool isSave = true)
    {
        if (creature == null)
            return 0;

        int combatPower = CalculateCombatPower(creature, null);
        if (isSave)
            creature.combatPower = combatPower;
        return combatPower;
    }

    /// <summary>
    /// The hero's combat power as it would be with the given runes taken off.
    /// </summary>
    public static int FetchSimulatedCombatPowerUnequipped(InventoryCreatureData creature, List<InventoryRuneData> unequippedRunes)
    {
        if (creature == null)
            return 0;

        return CalculateCombatPower(creature, unequippedRunes);
    }

    /// <summary>
    /// The share one potential slot adds; nothing for an empty slot.
    /// </summary>
    public static int GetCombatPowerOfPotential(PotentialData potential)
    {
        if (potential == null || potential.code <= 0)
            return 0;

        return PowerPerPotential
            + potential.grade * PowerPerPotentialGrade
            + potential.phase * PowerPerPotentialPhase
            + potential.level * PowerPerPotentialLevel;
    }

    private static int CalculateCombatPower(InventoryCreatureData creature, List<InventoryRuneData> unequippedRunes)
    {
        int power = creature.level * PowerPerHeroLevel + creature.grade * PowerPerHeroGrade;
        foreach (int skillLevel in creature.skillLevels)
            power += skillLevel * PowerPerSkillLevel;
        power += creature.passiveLevel * PowerPerPassiveLevel;

        foreach (PotentialData potential in creature.potentials)
            power += GetCombatPowerOfPotential(potential);

        foreach (InventoryEquipmentData equipment in creature.equipments)
            power += GetCombatPowerOfEquipment(equipment);

        foreach (InventoryRuneData rune in creature.runes)
        {
            if (unequippedRunes != null && unequippedRunes.Exists(r => r != null && r.instanceId == rune.instanceId))
                continue;
            power += GetCombatPowerOfRune(rune);
        }

        if (creature.costume != null)
            power += GetCombatPowerOfCostume(creature.costume.data);

        foreach (InventorySoulGearData soulGear in creature.activeSoulGears)
        {
            if (soulGear != null)
                power += PowerPerSoulGear + soulGear.enchantCount * PowerPerSoulGearEnchant;
        }

        return power;
    }

    private static int GetCombatPowerOfEquipment(InventoryEquipmentData equipment)
    {
        if (equipment == null)
            return 0;

        int power = equipment.enchantCount * PowerPerEnchant;
        if (equipment.options != null)
            power += equipment.options.Count * PowerPerOption;
        if (equipment.data != null)
        {
            power += equipment.data.equipGrade * PowerPerEquipGrade + equipment.data.quality * PowerPerEquipQuality;
            if (equipment.isSetEquip())
                power += equipment.data.secretegrade * PowerPerSecreteGrade;
        }
        return power;
    }

    private static int GetCombatPowerOfRune(InventoryRuneData rune)
    {
        if (rune == null)
            return 0;

        int power = rune.enchantCount * PowerPerEnchant;
        if (rune.options != null)
            power += rune.options.Count * PowerPerOption;
        if (rune.data != null)
            power += rune.data.runeGrade * PowerPerRuneGrade;
        return power;
    }

    /// <summary>
    /// The stats a costume adds; values below zero are stats it does not add.
    /// </summary>
    private static int GetCombatPowerOfCostume(CostumeData costume)
    {
        if (costume == null)
            return 0;

        int power = 0;
        power += Math.Max(0, costume.costumeHp) / CostumePointsPerPower;
        power += Math.Max(0, costume.costumeMp) / CostumePointsPerPower;
        power += Math.Max(0, costume.costumeAttack);
        power += Math.Max(0, costume.costumeMovePoint) * PowerPerMovePoint;
        power += Math.Max(0, costume.costumeMpRegen) * PowerPerMpRegen;

        float rates = Math.Max(0f, costume.costumeDr) + Math.Max(0f, costume.costumeCr) + Math.Max(0f, costume.costumeDgr)
            + Math.Max(0f, costume.costumeHr) + Math.Max(0f, costume.costumeCadr) + Math.Max(0f, costume.costumeMastery)
            + Math.Max(0f, costume.costumeCar);
        power += (int)(rates * PowerPerCostumeRate);
        return power;
    }

    /// <summary>
    /// A stat value as shown: the number (isRate: a value in hundredths shown as a percentage),
    /// with its sign when isShowSign, tinted by colorSign (a gain green, a loss red) and followed
    /// by an up or down arrow by arrowSign when isShowArrow.
    /// </summary>
    public string GetCombatString(HeroStatType statType, int value, bool isRate = false, bool isShowSign = false,
        CombatPowerSignType colorSign = CombatPowerSignType.Equal, bool isShowArrow = false, CombatPowerSignType arrowSign = CombatPowerSignType.Equal)
    {
        int shownValue = isShowSign ? Math.Abs(value) : value;
        string number = isRate
            ? string.Format(StringTableManager.GetString(UIText.StatRate), shownValue / 100f)
            : string.Format(StringTableManager.GetString(UIText.StatInteger), shownValue);

        StringBuilder text = new StringBuilder();
        if (colorSign == CombatPowerSignType.Win)
            text.Append(GainColor);
        else if (colorSign == CombatPowerSignType.Lose)
            text.Append(LossColor);

        if (isShowSign && value != 0)
            text.Append(value > 0 ? "+" : "-");
        text.Append(number);

        if (isShowArrow && arrowSign != CombatPowerSignType.Equal)
            text.Append(arrowSign == CombatPowerSignType.Win ? "▲" : "▼");

        if (colorSign != CombatPowerSignType.Equal)
            text.Append("[-]");
        return text.ToString();
    }
    #endregion

    #region Hero lists
    /// <summary>
    /// Sorts heroes by the sort type, best first (Name: alphabetical, JobType: in job order,
    /// Favorite: attack team members first); ties by grade, then level, then the order they were
    /// got. GameConfig's inverseOrder -1 turns the order round.
    /// </summary>
    public static void SortBySortType(List<InventoryCreatureData> items, InventoryCreatureSortType sortType)
    {
        if (items == null)
            return;

        int direction = GameConfig.instance.inverseOrder < 0 ? -1 : 1;
        Dictionary<InventoryCreatureData, int> powers = new Dictionary<InventoryCreatureData, int>();
        foreach (InventoryCreatureData item in items)
        {
            if (item != null && powers.ContainsKey(item) == false)
                powers.Add(item, GetCombatPower(item, false));
        }

        items.Sort((x, y) =>
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return 1;
            if (y == null)
                return -1;

            return direction * CompareBySortType(x, y, sortType, powers);
        });
    }

    private static int CompareBySortType(InventoryCreatureData x, InventoryCreatureData y, InventoryCreatureSortType sortType, Dictionary<InventoryCreatureData, int> powers)
    {
        int result = 0;
        switch (sortType)
        {
            case InventoryCreatureSortType.Power:
            case InventoryCreatureSortType.PairCombatPower:
                result = powers[y].CompareTo(powers[x]);
                break;
            case InventoryCreatureSortType.Name:
                result = string.Compare(x.name, y.name, StringComparison.CurrentCulture);
                break;
            case InventoryCreatureSortType.Favorite:
                result = y.IsAttackTeam().CompareTo(x.IsAttackTeam());
                break;
            case InventoryCreatureSortType.JobType:
            case InventoryCreatureSortType.PairJobType:
                result = GetJobType(x).CompareTo(GetJobType(y));
                break;
        }
        if (result != 0)
            return result;

        if (sortType != InventoryCreatureSortType.None)
        {
            result = y.grade.CompareTo(x.grade);
            if (result != 0)
                return result;

            result = y.level.CompareTo(x.level);
            if (result != 0)
                return result;
        }

        result = x.instanceId.CompareTo(y.instanceId);
        return result != 0 ? result : x.dataId.CompareTo(y.dataId);
    }

    private static int GetJobType(InventoryCreatureData creature)
    {
        return creature.data != null ? creature.data.creatureType : (int)GetCreatureNumbering(creature.dataId).jobType;
    }

    /// <summary>
    /// Bits of a hero list's saved filter (GameConfig.GetSortOptionFilter) past DeckUnit: job j is
    /// bit JobFilterShift + j, combat type c bit CombatTypeFilterShift + c. A list with any job bit
    /// shows only those jobs, likewise for combat types; no bits show every hero.
    /// </summary>
    public const int CombatTypeFilterShift = 4;
    public const int JobFilterShift = 8;
    public const int JobFilterCount = 8;

    /// <summary>
    /// True when the list's saved filter hides the hero.
    /// </summary>
    public static bool NotShowByFilter(CreatureData creatureData, InventoryFilterSaveType filterType)
    {
        if (creatureData == null)
            return false;

        int filter = (int)GameConfig.instance.GetSortOptionFilter(filterType);

        int combatTypeBits = (filter >> CombatTypeFilterShift) & ((1 << (JobFilterShift - CombatTypeFilterShift)) - 1);
        if (combatTypeBits != 0 && (combatTypeBits & (1 << creatureData.combatType)) == 0)
            return true;

        int jobBits = (filter >> JobFilterShift) & ((1 << JobFilterCount) - 1);
        if (jobBits != 0 && (jobBits & (1 << creatureData.creatureType)) == 0)
            return true;

        return false;
    }

    /// <summary>
    /// A hero of another lord (a hired ally) with what it wears, kept apart from the player's
    /// inventory.
    /// </summary>
    public InventoryCreatureData CreateDummyInventoryCreature(CreatureInfo creatureInfo, LordType lordType, CostumeInfo_forFriend costume,
        List<CostumeInfo_forFriend> allCostumes, List<EquipmentInfo_forFriend> equipments, List<SoulGearInfo> soulGears,
        List<SoulGearInfo> allSoulGears, List<RuneInfo_forFriend> runes)
    {
        if (creatureInfo == null)
            return null;

        InventoryCreatureData creature = new InventoryCreatureData(creatureInfo, lordType);

        if (equipments != null)
        {
            foreach (EquipmentInfo_forFriend info in equipments)
            {
                InventoryEquipmentData equipment = new InventoryEquipmentData(info);
                equipment.creatureInstanceID = creature.instanceId;
                creature.equipments.Add(equipment);
            }
        }

        if (runes != null)
        {
            foreach (RuneInfo_forFriend info in runes)
            {
                InventoryRuneData rune = new InventoryRuneData(info);
                rune.creatureInstanceID = creature.instanceId;
                creature.runes.Add(rune);
            }
        }

        if (costume != null)
        {
            InventoryCostumeData wornCostume = new InventoryCostumeData(costume);
            creature.SetCostome(wornCostume, false);
            creature.AddRetentionCostumes(wornCostume);
        }

        if (allCostumes != null)
        {
            foreach (CostumeInfo_forFriend info in allCostumes)
            {
                InventoryCostumeData owned = new InventoryCostumeData(info);
                if (owned.data != null && IsSameCreature(owned.data.creatureId, creature.dataId))
                    creature.AddRetentionCostumes(owned);
            }
        }

        if (soulGears != null)
        {
            foreach (SoulGearInfo info in soulGears)
            {
                InventorySoulGearData soulGear = new InventorySoulGearData(info, true);
                creature.SetSoulGear(soulGear, false);
            }
        }

        if (allSoulGears != null)
        {
            foreach (SoulGearInfo info in allSoulGears)
            {
                InventorySoulGearData owned = new InventorySoulGearData(info, true);
                if (owned.data != null && IsSameCreature(owned.data.creatureId, creature.dataId))
                    creature.AddRetentionSoulGear(owned);
            }
        }

        GetCombatPower(creature);
        return creature;
    }
    #endregion

    #region Hero growth
    private static InventoryCreatureData GetOwnCreature(long instanceId, out string message)
    {
        message = string.Empty;
        InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(instanceId);
        if (creature == null)
        {
            message = StringTableManager.GetString(ClientMessage.CreatureNotFound);
            return null;
        }
        if (creature.lordType == LordType.Random || creature.lordType == LordType.Player)
        {
            message = StringTableManager.GetString(ClientMessage.CreatureNotOwned);
            return null;
        }
        return creature;
    }

    /// <summary>
    /// A hero is reborn to the next grade once the rebirth menu is open and it stands at its level
    /// limit below the highest grade. message says why not; showMessage also tells it as an
    /// alarm.
    /// </summary>
    public static bool CanRebirthCreature(long instanceId, bool showMessage, out string message)
    {
        InventoryCreatureData creature = GetOwnCreature(instanceId, out message);
        if (creature != null)
        {
            if (CanOpenMenuByDungeonClear(MenuLockType.Rebirth) == false)
                message = StringTableManager.GetString(MenuLockType.Rebirth);
            else if (creature.grade >= MaxCreatureGrade)
                message = StringTableManager.GetString(ClientMessage.RebirthMaxGrade);
            else if (creature.maxLevel <= 0 || creature.level < creature.maxLevel)
                message = StringTableManager.GetString(ClientMessage.RebirthNeedMaxLevel);
            else
                return true;
        }

        if (showMessage && string.IsNullOrEmpty(message) == false)
            AlarmManager.instance.AlarmClientMessage(message);
        return false;
    }

    /// <summary>
    /// A hero of the highest grade that stands at its level limit may break it.
    /// </summary>
    public static bool CanLimitBreakLevelUp(long instanceId)
    {
        string message;
        InventoryCreatureData creature = GetOwnCreature(instanceId, out message);
        if (creature == null)
            return false;

        return creature.grade >= MaxCreatureGrade && creature.maxLevel > 0 && creature.level >= creature.maxLevel;
    }

    /// <summary>
    /// Tells which friendly (partner) slots of the hero the change from the past grade and level
    /// to the new ones opened, in one alarm.
    /// </summary>
    public static void NotifyOpenSkill(long instanceId, int pastGrade, int pastLevel, int grade, int level)
    {
        InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(instanceId);
        if (creature == null)
            return;

        StringBuilder notice = new StringBuilder();
        for (int i = 0; i < 3; i++)
        {
            if (LearnSkillTableManager.instance.IsEnableFriendlyHero(i, pastGrade, pastLevel))
                continue;
            if (LearnSkillTableManager.instance.IsEnableFriendlyHero(i, grade, level) == false)
                continue;

            if (notice.Length > 0)
                notice.Append('\n');
            notice.Append(string.Format(StringTableManager.GetString(ClientMessage.FriendlySkillOpened), creature.name, i + 1));
        }

        if (notice.Length > 0)
            AlarmManager.instance.AlarmClientMessage(notice.ToString());
    }

    /// <summary>
    /// EXP a monster gives when used as an ingredient at this level: an owned monster's own data
    /// counts before the table's.
    /// </summary>
    public static int GetEXPAsMonsterIngredient(int level, int creatureId, JobType jobType, InventoryMonsterData monster)
    {
        CreatureData data = monster != null && monster.data != null ? monster.data : CreatureDataManager.GetData(creatureId);

        int exp = Math.Max(1, level) * MonsterExpPerLevel;
        if (data != null && data.utilization == (int)MonsterUtilType.TakeEXP)
            exp *= ExpMonsterMultiplier;
        if (data != null && jobType != JobType.None && data.creatureType == (int)jobType)
            exp = exp * 3 / 2;
        return exp;
    }

    /// <summary>
    /// Gold one monster of this level sells for.
    /// </summary>
    public int GetMonsterSellPrice(int level)
    {
        return Math.Max(1, level) * MonsterSellGoldPerLevel;
    }
    #endregion

    #region Equipment
    private static InventoryEquipmentData GetEquipment(long instanceId, out string message)
    {
        InventoryEquipmentData equipment = InventoryEquipmentManager.instance.GetItem(instanceId);
        message = equipment == null ? StringTableManager.GetString(ClientMessage.EquipmentNotFound) : string.Empty;
        return equipment;
    }

    private static bool IsMagicEquipment(InventoryEquipmentData equipment)
    {
        return equipment.data != null && equipment.data.magicequip != (int)MagicEquipType.None;
    }

    /// <summary>
    /// Equipment is enchanted until it reaches its enchant limit.
    /// </summary>
    public static bool CanEquipmentEnchantUP(long equipInstanceId, out string message)
    {
        InventoryEquipmentData equipment = GetEquipment(equipInstanceId, out message);
        if (equipment == null)
            return false;

        if (equipment.enchantCount >= equipment.maxEnchantCount)
        {
            message = StringTableManager.GetString(ClientMessage.EquipmentEnchantMax);
            return false;
        }
        return true;
    }

    public static bool CanRuneEnchantUP(long runeInstanceId, out string message)
    {
        message = string.Empty;
        InventoryRuneData rune = InventoryRuneManager.instance.GetItem(runeInstanceId);
        if (rune == null)
        {
            message = StringTableManager.GetString(ClientMessage.RuneNotFound);
            return false;
        }

        if (rune.enchantCount >= rune.maxEnchantCount)
        {
            message = StringTableManager.GetString(ClientMessage.RuneEnchantMax);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Equipment and runes may be smelted, except magic equipment (itself a material).
    /// </summary>
    public static bool CanEquipmentSmelt(long instanceId, out string message)
    {
        InventoryEquipmentData equipment = InventoryEquipmentManager.instance.GetItem(instanceId);
        if (equipment == null)
        {
            message = string.Empty;
            if (InventoryRuneManager.instance.GetItem(instanceId) != null)
                return true;

            message = StringTableManager.GetString(ClientMessage.EquipmentNotFound);
            return false;
        }

        message = string.Empty;
        if (IsMagicEquipment(equipment))
        {
            message = StringTableManager.GetString(ClientMessage.EquipmentSmeltImpossible);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Options are changed on equipment that has some, magic equipment excepted.
    /// </summary>
    public static bool CanEquipmentChangeOption(long equipInstanceId, out string message)
    {
        InventoryEquipmentData equipment = GetEquipment(equipInstanceId, out message);
        if (equipment == null)
            return false;

        if (IsMagicEquipment(equipment) || equipment.options == null || equipment.options.Count == 0)
        {
            message = StringTableManager.GetString(ClientMessage.EquipmentOptionChangeImpossible);
            return false;
        }
        return true;
    }

    /// <summary>
    /// A transcend takes another piece of the same equipment that is neither worn nor locked.
    /// showMessage tells why not as an alarm.
    /// </summary>
    public static bool CanEquipmentTranscendMaterial(InventoryEquipmentData baseEquipment, InventoryEquipmentData material, bool showMessage)
    {
        if (baseEquipment == null || material == null)
            return false;

        ClientMessage? reason = null;
        if (material.instanceId == baseEquipment.instanceId || material.dataId != baseEquipment.dataId)
            reason = ClientMessage.TranscendMaterialNotSame;
        else if (material.isWeared())
            reason = ClientMessage.TranscendMaterialWeared;
        else if (material.isLock)
            reason = ClientMessage.TranscendMaterialLocked;

        if (reason.HasValue == false)
            return true;

        if (showMessage)
            AlarmManager.instance.AlarmClientMessage(reason.Value);
        return false;
    }

    /// <summary>
    /// Whether the hero may wear the piece: it is free or the hero's own already.
    /// </summary>
    public static bool CanWeared(InventoryEquipmentData equipment, InventoryCreatureData creature)
    {
        if (equipment == null || equipment.data == null || creature == null)
            return false;

        return equipment.isWeared() == false || equipment.creatureInstanceID == creature.instanceId;
    }

    /// <summary>
    /// As for equipment, and only heroes that take runes.
    /// </summary>
    public static bool CanWeared(InventoryRuneData rune, InventoryCreatureData creature)
    {
        if (rune == null || rune.data == null || creature == null || creature.CanEquipRune() == false)
            return false;

        return rune.isWeared() == false || rune.creatureInstanceID == creature.instanceId;
    }

    /// <summary>
    /// The dismantle icon (from 1) equipment of a grade is sorted under: its equipment type.
    /// </summary>
    public static int GetEquipIconIndex(EquipTable equipTable)
    {
        return equipTable != null ? equipTable.equipType + 1 : 0;
    }

    /// <summary>
    /// Whether the hero meets a set bonus's precondition (CasterCreature: the hero is the creature
    /// value names).
    /// </summary>
    public static bool IsPreconditionPassedForBonusEffect(InventoryCreatureData creature, EffectConditionType conditionType, int value)
    {
        switch (conditionType)
        {
            case EffectConditionType.None:
                return true;
            case EffectConditionType.CasterCreature:
                return creature != null && IsSameCreature(creature.dataId, value);
            default:
                return false;
        }
    }

    /// <summary>
    /// The dictionary hides magic equipment, which is a material.
    /// </summary>
    public static bool isHideEquipment(int equipId)
    {
        EquipTable equipTable = EquipTableManager.GetData(equipId);
        return equipTable == null || equipTable.magicequip != (int)MagicEquipType.None;
    }

    /// <summary>
    /// The dictionary hides a set without set bonus data (one not released yet).
    /// </summary>
    public static bool isHideEquipmentSet(int setGroupId)
    {
        return SetItemTableManager.instance.GetDataByIdAndCount(setGroupId, 2) == null;
    }

    public SmeltMaterialType GetSmeltType(int itemId)
    {
        MaterialItemTable row = Array.Find(materialItemTable, element => element.itemId == itemId);
        return row != null ? (SmeltMaterialType)row.smeltType : SmeltMaterialType.None;
    }

    public OptionChangeStoneType GetOptionChangeStoneType(int itemId)
    {
        MaterialItemTable row = Array.Find(materialItemTable, element => element.itemId == itemId);
        return row != null ? (OptionChangeStoneType)row.optionChangeStoneType : OptionChangeStoneType.None;
    }
    #endregion

    #region Menus and shop
    /// <summary>
    /// The currency the lord info bar shows in slot index while the menu is open; None for an
    /// empty slot.
    /// </summary>
    public static RewardType GetCostTypeInMenuAtIndex(MenuType menuType, int index)
    {
        string name = menuType.ToString();
        MenuCostTable row = Array.Find(menuCostTable, element => element.menuType == name);
        if (row == null || row.costTypes == null || index < 0 || index >= row.costTypes.Count)
            return RewardType.None;

        return ParseEnum(row.costTypes[index], RewardType.None);
    }

    /// <summary>
    /// The window a menu belongs to; None for a menu with no window of its own.
    /// </summary>
    public static WindowType GetWindowTypeAsMenuType(MenuType menuType)
    {
        switch (menuType)
        {
            case MenuType.AchievementMenu: return WindowType.Achievement;
            case MenuType.BattleArena: return WindowType.Arena;
            case MenuType.CoinEventShop: return WindowType.EventCoinShop;
            case MenuType.CosutemGUI: return WindowType.CostumeGUI;
            case MenuType.DailyDungeon: return WindowType.DungeonDaily;
            case MenuType.DefenseDetailInfo:
            case MenuType.DimensionDetailInfo:
            case MenuType.DungeonNormalDetailInfo:
            case MenuType.DungeonScenarioDetailInfo:
            case MenuType.GuildRaidDetailInfo:
            case MenuType.NightmareDungeonDetailInfo:
            case MenuType.TicketDungeonDetailInfo:
            case MenuType.WorldBossDungeonDetailInfo:
                return WindowType.DungeonInfo;
            case MenuType.DimensionList:
            case MenuType.DungeonList:
            case MenuType.GuildRaid:
            case MenuType.InfinityDungeon:
                return WindowType.DungeonList;
            case MenuType.EquipmentDictionary: return WindowType.EquipmentDictionary;
            case MenuType.EquipmentDisAssemble: return WindowType.EquipmentDisAssembly;
            case MenuType.EquipmentMenu: return WindowType.EquipmentMenu;
            case MenuType.Rune: return WindowType.EquipmentMenu;
            case MenuType.ExpeditionMain: return WindowType.Expedetion;
            case MenuType.GachaShop: return WindowType.GachaShop;
            case MenuType.HeroMenu: return WindowType.HeroInfo;
            case MenuType.InventoryAttackTeam: return WindowType.InventoryAttackTeam;
            case MenuType.InventoryCreature: return WindowType.InventoryCreature;
            case MenuType.LordMenu: return WindowType.LordMenu;
            case MenuType.NightmareDungeon: return WindowType.NightmareLobby;
            case MenuType.NightmareDungeonList: return WindowType.NightmareDungeonList;
            case MenuType.NormalShop: return WindowType.NormalShop;
            case MenuType.PackagesGroup:
            case MenuType.PackageShop:
                return WindowType.PackageShop;
            case MenuType.PVPGetReward: return WindowType.PVPGetReward;
            case MenuType.Shop: return WindowType.IntegratedShop;
            case MenuType.SoulGear:
            case MenuType.SoulGearMark:
                return WindowType.SoulGearGUI;
            case MenuType.TicketDungeonListMenu: return WindowType.TicketDungeonListMenuGUI;
            case MenuType.TOGEventDungeonList: return WindowType.TOGEventDungeonListMenuGUI;
            case MenuType.WorldBossLobby: return WindowType.WorldBossLobby;
            case MenuType.WorldLobby: return WindowType.WorldLobby;
            default: return WindowType.None;
        }
    }

    /// <summary>
    /// Moves on from the main lobby to what a side menu entry leads to: Browser opens the entry's
    /// web page.
    /// </summary>
    public static void MoveToMenuFromMainLobby(MoveToMenuType moveType, GameObject button, SideMenuControl menu)
    {
        if (menu == null)
            return;

        switch (moveType)
        {
            case MoveToMenuType.Browser:
                SideMenuLinkTable link = Array.Find(sideMenuLinkTable, element => element.menuOrder == menu.menuOrder);
                if (link != null && string.IsNullOrEmpty(link.url) == false)
                    Application.OpenURL(link.url);
                break;
        }
    }

    /// <summary>
    /// The newbie products show during an account's first 7 days.
    /// </summary>
    public bool IsShowNewbieIcon()
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        if (lordUser == null || lordUser.isNewbieUser == false)
            return false;

        return (UtilFunc.GetUtcNow() - lordUser.accountRegisterTime).Days <= 7;
    }

    /// <summary>
    /// Jewels one battle mastery point costs, with its shop product (null when the shop table has
    /// none, and the price 0).
    /// </summary>
    public int GetBattlePointPurchasePrice(out ShopData shopData)
    {
        shopData = ShopDataManager.GetData(DataFunc.ConvertHexU32(BattlePointShopCode));
        return shopData != null ? shopData.gamecashPrice : 0;
    }

    public int GetUtilPointPurchasePrice(out ShopData shopData)
    {
        shopData = ShopDataManager.GetData(DataFunc.ConvertHexU32(UtilPointShopCode));
        return shopData != null ? shopData.gamecashPrice : 0;
    }
    #endregion

    #region Time and texts
    /// <summary>
    /// When a purchase limit of the period starts again: Daily and Day at the next midnight (UTC),
    /// Honor at the next Monday's; a limit that never starts again at DateTime.MaxValue.
    /// </summary>
    public DateTime GetLimitTime(LimitCountPeriodType periodType)
    {
        DateTime now = UtilFunc.GetUtcNow();
        switch (periodType)
        {
            case LimitCountPeriodType.Daily:
            case LimitCountPeriodType.Day:
                return now.Date.AddDays(1);
            case LimitCountPeriodType.Honor:
                int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
                return now.Date.AddDays(days == 0 ? 7 : days);
            default:
                return DateTime.MaxValue;
        }
    }

    /// <summary>
    /// The time left until limitTime, in its two largest units (days and hours, hours and
    /// minutes, or minutes and seconds); lessThanOneSecond when under a second is left.
    /// </summary>
    public string GetLeftTimeString(DateTime limitTime, out bool lessThanOneSecond)
    {
        TimeSpan left = limitTime - UtilFunc.GetUtcNow();
        lessThanOneSecond = left.TotalSeconds < 1.0;
        if (lessThanOneSecond)
            left = TimeSpan.Zero;

        if (left.TotalDays >= 1.0)
            return string.Format(StringTableManager.GetString(UIText.LeftTimeDayHour), (int)left.TotalDays, left.Hours);
        if (left.TotalHours >= 1.0)
            return string.Format(StringTableManager.GetString(UIText.LeftTimeHourMinute), left.Hours, left.Minutes);
        return string.Format(StringTableManager.GetString(UIText.LeftTimeMinuteSecond), left.Minutes, left.Seconds);
    }

    public string GetRankingString(long rank)
    {
        return string.Format(StringTableManager.GetString(UIText.RankInteger), rank);
    }

    /// <summary>
    /// Checks a birth date: an impossible one fails (told as an alarm when showMessage), else the
    /// player is an adult from AdultAge on.
    /// </summary>
    public AgeLimitAgreementType IsEnableAgeLimit(int birthYear, int birthMonth, bool showMessage)
    {
        DateTime now = UtilFunc.GetUtcNow();
        bool isValid = birthMonth >= 1 && birthMonth <= 12 && birthYear >= MinBirthYear
            && (birthYear < now.Year || (birthYear == now.Year && birthMonth <= now.Month));
        if (isValid == false)
        {
            if (showMessage)
                AlarmManager.instance.AlarmClientMessage(ClientMessage.AgeLimitInputFail);
            return AgeLimitAgreementType.InputFail;
        }

        int age = now.Year - birthYear;
        if (now.Month < birthMonth)
            age--;

        return age >= AdultAge ? AgeLimitAgreementType.Adult : AgeLimitAgreementType.Kid;
    }
    #endregion

    #region Names
    /// <summary>
    /// An account ID is MinUserIDLength to MaxUserIDLength English letters and digits; a wrong
    /// one is told as an alarm.
    /// </summary>
    public bool VerifyUserID(string userId)
    {
        if (string.IsNullOrEmpty(userId) || userId.Length < MinUserIDLength || userId.Length > MaxUserIDLength)
        {
            AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.UserIDLength), MinUserIDLength, MaxUserIDLength));
            return false;
        }

        foreach (char c in userId)
        {
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                continue;

            AlarmManager.instance.AlarmClientMessage(ClientMessage.OnlyAlphaNumeric);
            return false;
        }
        return true;
    }

    /// <summary>
    /// A nickname is MinNickNameLength to MaxNickNameLength letters (any script) and digits;
    /// isChange also asks for a name other than the lord's. A wrong one is told as an alarm.
    /// </summary>
    public bool VerifyNickName(string nickName, bool isChange = false)
    {
        if (string.IsNullOrEmpty(nickName) || nickName.Length < MinNickNameLength)
        {
            AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.MinNickNameLength), MinNickNameLength));
            return false;
        }
        if (nickName.Length > MaxNickNameLength)
        {
            AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.MaxNickNameLength), MaxNickNameLength));
            return false;
        }
        if (IsLettersAndDigits(nickName) == false)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NickNameInvalidCharacter);
            return false;
        }
        if (isChange && LordUserManager.instance.lordUser != null && nickName == LordUserManager.instance.lordUser.nickName)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NickNameSameAsCurrent);
            return false;
        }
        return true;
    }

    /// <summary>
    /// A guild name follows the nickname rule with its own lengths; isChange also asks for a name
    /// other than the guild's.
    /// </summary>
    public bool VerifyGuildName(string guildName, bool isChange = false)
    {
        if (string.IsNullOrEmpty(guildName) || guildName.Length < MinGuildNameLength || guildName.Length > MaxGuildNameLength)
        {
            AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.GuildNameLength), MinGuildNameLength, MaxGuildNameLength));
            return false;
        }
        if (IsLettersAndDigits(guildName) == false)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.GuildNameInvalidCharacter);
            return false;
        }
        if (isChange)
        {
            var userInfo = GuildSystemManager.instance.guilduserinfo;
            if (userInfo != null && userInfo.guildInfo != null && guildName == userInfo.guildInfo.guild_name)
            {
                AlarmManager.instance.AlarmClientMessage(ClientMessage.GuildNameSameAsCurrent);
                return false;
            }
        }
        return true;
    }

    private static bool IsLettersAndDigits(string text)
    {
        foreach (char c in text)
        {
            if (char.IsLetterOrDigit(c) == false)
                return false;
        }
        return true;
    }
    #endregion
}
