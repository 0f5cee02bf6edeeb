using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings. The player's own settings (sort orders, filters, speeds, auto play,
/// alarms, views) are kept in PlayerPrefs: each is written when it is set and read back by
/// LoadUserConfig at lobby entry. The rest is the state of this session (server, login, the
/// dungeon being played); the _ref values are a resumed battle's settings waiting to be applied.
/// </summary>
public class GameConfig
{
    public static GameConfig instance = new GameConfig();

    private const string KeyPrefix = "GameConfig.";

    //------------------------------------------------------------ session

    public ServerNode serverNode;
    /// <summary>
    /// Set while the game moves to another server node; the next server info handles it once.
    /// </summary>
    public bool isChangingServerNode;
    public bool isInspectServer;
    public bool isPatchLogUser;
    /// <summary>
    /// The server's RenradorManse switch (0 off).
    /// </summary>
    public int isRenradorManse;
    public bool isGuestMode;
    public LogOutType logOutType = LogOutType.UserLogOut;

    /// <summary>
    /// Whether the nightmare dungeons are open in this version (tab, lobby button, swipe).
    /// </summary>
    public bool openNightmareSystem = true;

    /// <summary>
    /// Region the world dungeon list opens at directly; -1 for none.
    /// </summary>
    public int openDirectWorldRegionID = -1;

    /// <summary>
    /// The event reward kinds of the dungeon being entered.
    /// </summary>
    public List<RewardType> dungeonEnterEventRewardTypeList = new List<RewardType>();

    /// <summary>
    /// Set when auto play was switched on during the current dungeon; cleared with its result.
    /// </summary>
    public bool isUsedAuto;

    public float dungeonTimeScale_ref = 1f;
    public bool isAutoPlay_ref;
    public bool isAutoLordSkill_ref;

    //------------------------------------------------------------ the player's settings

    private InventoryCreatureSortType _creatureSortType = InventoryCreatureSortType.Grade;
    private InventoryCreatureSortType _arcadeCreatureSortType = InventoryCreatureSortType.PairCombatPower;
    private int _inverseOrder = 1;
    private readonly Dictionary<InventoryFilterSaveType, SortOption> _sortOptionFilters = new Dictionary<InventoryFilterSaveType, SortOption>();
    private float _dungeonTimeScale = 1f;
    private bool _isAutoPlay;
    private bool _isAutoLordSkill;
    private int _optionDungeonUI = (int)DungeonUIMode.Left;
    private int _optionGraphicQuality = 1;
    private bool _chattingGuildAlarm = true;
    private CreaturePortraitMode _modelView = CreaturePortraitMode.ModelView;
    private int _giftDay = -1;
    private int _lastPlayedDungeonID = -1;
    private int _ageLimitAgreement;

    /// <summary>
    /// Sort of the hero lists (inventory, attack teams).
    /// </summary>
    public InventoryCreatureSortType creatureSortType
    {
        get { return _creatureSortType; }
        set { _creatureSortType = value; SaveInt("creatureSortType", (int)value); }
    }

    /// <summary>
    /// Sort of the arcade (pair) attack team list.
    /// </summary>
    public InventoryCreatureSortType ArcadecreatureSortType
    {
        get { return _arcadeCreatureSortType; }
        set { _arcadeCreatureSortType = value; SaveInt("ArcadecreatureSortType", (int)value); }
    }

    /// <summary>
    /// Direction of the hero lists' sort as a sign: 1 in order, -1 reversed.
    /// </summary>
    public int inverseOrder
    {
        get { return _inverseOrder; }
    }

    /// <summary>
    /// Sets the sort direction; anything but -1 is in order (1).
    /// </summary>
    public void SetInverseOrder(int order)
    {
        _inverseOrder = order == -1 ? -1 : 1;
        SaveInt("inverseOrder", _inverseOrder);
    }

    /// <summary>
    /// The filter options set for a hero list (none until set).
    /// </summary>
    public SortOption GetSortOptionFilter(InventoryFilterSaveType saveType)
    {
        SortOption filter;
        return _sortOptionFilters.TryGetValue(saveType, out filter) ? filter : 0;
    }

    public void SetSortOptionFilter(InventoryFilterSaveType saveType, SortOption filter)
    {
        _sortOptionFilters[saveType] = filter;
        SaveInt("SortOptionFilter." + saveType, (int)filter);
    }

    /// <summary>
    /// Battle speed the player chose.
    /// </summary>
    public float dungeonTimeScale
    {
        get { return _dungeonTimeScale; }
        set
        {
            _dungeonTimeScale = value > 0f ? value : 1f;
            PlayerPrefs.SetFloat(KeyPrefix + "dungeonTimeScale", _dungeonTimeScale);
        }
    }

    public bool isAutoPlay
    {
        get { return _isAutoPlay; }
    }

    /// <summary>
    /// Switches auto play; switching it on marks the current dungeon as played with auto.
    /// </summary>
    public void SetAutoPlay(bool isOn)
    {
        _isAutoPlay = isOn;
        if (isOn)
            isUsedAuto = true;
        SaveBool("isAutoPlay", isOn);
    }

    public bool isAutoLordSkill
    {
        get { return _isAutoLordSkill; }
        set { _isAutoLordSkill = value; SaveBool("isAutoLordSkill", value); }
    }

    /// <summary>
    /// Side of the in-dungeon UI (a DungeonUIMode).
    /// </summary>
    public int optionDungeonUI
    {
        get { return _optionDungeonUI; }
        set { _optionDungeonUI = value; SaveInt("optionDungeonUI", value); }
    }

    /// <summary>
    /// 0 low (no character outlines), higher values high.
    /// </summary>
    public int optionGraphicQuality
    {
        get { return _optionGraphicQuality; }
        set { _optionGraphicQuality = value; SaveInt("optionGraphicQuality", value); }
    }

    /// <summary>
    /// Whether guild chat messages raise the alarm mark.
    /// </summary>
    public bool chattingGuildAlarm
    {
        get { return _chattingGuildAlarm; }
        set { _chattingGuildAlarm = value; SaveBool("chattingGuildAlarm", value); }
    }

    /// <summary>
    /// How the lord and heroes are shown in the menus.
    /// </summary>
    public CreaturePortraitMode ModelView
    {
        get { return _modelView; }
        set { _modelView = value; SaveInt("ModelView", (int)value); }
    }

    /// <summary>
    /// Day of the month (UTC) the package shop was last opened; -1 before the first time.
    /// </summary>
    public int giftDay
    {
        get { return _giftDay; }
        set { _giftDay = value; SaveInt("giftDay", value); }
    }

    /// <summary>
    /// The last world dungeon played; -1 before the first.
    /// </summary>
    public int lastPlayedDungeonID
    {
        get { return _lastPlayedDungeonID; }
        set { _lastPlayedDungeonID = value; SaveInt("lastPlayedDungeonID", value); }
    }

    /// <summary>
    /// 1 once an adult confirmed the age check, 0 before.
    /// </summary>
    public int ageLimitAgreement
    {
        get { return _ageLimitAgreement; }
        set { _ageLimitAgreement = value; SaveInt("ageLimitAgreement", value); }
    }

    /// <summary>
    /// Reads the player's settings back from PlayerPrefs; a setting never saved keeps its value.
    /// </summary>
    public void LoadUserConfig()
    {
        _creatureSortType = (InventoryCreatureSortType)LoadInt("creatureSortType", (int)_creatureSortType);
        _arcadeCreatureSortType = (InventoryCreatureSortType)LoadInt("ArcadecreatureSortType", (int)_arcadeCreatureSortType);
        _inverseOrder = LoadInt("inverseOrder", _inverseOrder) == -1 ? -1 : 1;

        foreach (InventoryFilterSaveType saveType in System.Enum.GetValues(typeof(InventoryFilterSaveType)))
        {
            string key = "SortOptionFilter." + saveType;
            if (PlayerPrefs.HasKey(KeyPrefix + key))
                _sortOptionFilters[saveType] = (SortOption)LoadInt(key, 0);
        }

        float timeScale = PlayerPrefs.GetFloat(KeyPrefix + "dungeonTimeScale", _dungeonTimeScale);
        _dungeonTimeScale = timeScale > 0f ? timeScale : 1f;
        _isAutoPlay = LoadBool("isAutoPlay", _isAutoPlay);
        _isAutoLordSkill = LoadBool("isAutoLordSkill", _isAutoLordSkill);
        _optionDungeonUI = LoadInt("optionDungeonUI", _optionDungeonUI);
        _optionGraphicQuality = LoadInt("optionGraphicQuality", _optionGraphicQuality);
        _chattingGuildAlarm = LoadBool("chattingGuildAlarm", _chattingGuildAlarm);
        _modelView = (CreaturePortraitMode)LoadInt("ModelView", (int)_modelView);
        _giftDay = LoadInt("giftDay", _giftDay);
        _lastPlayedDungeonID = LoadInt("lastPlayedDungeonID", _lastPlayedDungeonID);
        _ageLimitAgreement = LoadInt("ageLimitAgreement", _ageLimitAgreement);
    }

    private static void SaveInt(string name, int value)
    {
        PlayerPrefs.SetInt(KeyPrefix + name, value);
    }

    private static void SaveBool(string name, bool value)
    {
        PlayerPrefs.SetInt(KeyPrefix + name, value ? 1 : 0);
    }

    private static int LoadInt(string name, int defaultValue)
    {
        return PlayerPrefs.GetInt(KeyPrefix + name, defaultValue);
    }

    private static bool LoadBool(string name, bool defaultValue)
    {
        return PlayerPrefs.GetInt(KeyPrefix + name, defaultValue ? 1 : 0) != 0;
    }
}
