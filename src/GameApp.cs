using System.Collections;
using UnityEngine;

/// <summary>
/// What the first scene holds: creates the managers and components the game needs, loads the
/// tables and opens the title window; moves the game between the title, the lobby and a stage.
/// </summary>
public class GameApp : MonoBehaviour
{
    public static GameApp instance;

    /// <summary>
    /// Where the game is: None until the lobby is entered, then the lobby or a dungeon.
    /// </summary>
    public GameSceneType gameSceneType;

    private void Awake()
    {
        instance = this;
        StringTableManager.Load();

        // The sign-in SDK answers the object of this name, as the scene names it.
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
        gameObject.AddComponent<GameScheduler>();
        gameObject.AddComponent<PVPRewardIconManager>();

        GameObject gui = new GameObject("GUI");
        gui.AddComponent<GUIManager>();
    }

    private void Start()
    {
        GUIManager.instance.OpenWindow(WindowType.Title);
    }

    public void SetGameSceneType(GameSceneType sceneType)
    {
        gameSceneType = sceneType;
    }

    /// <summary>
    /// The player's data is forgotten, as before the first login.
    /// </summary>
    public void InitializeGame()
    {
        SetGameSceneType(GameSceneType.None);
        NetworkManager.instance.Clear();

        LordUserManager.instance = new LordUserManager();
        InventoryCreatureManager.instance = new InventoryCreatureManager();
        InventoryItemManager.instance = new InventoryItemManager();
        InventoryEquipmentManager.instance = new InventoryEquipmentManager();
        InventoryRuneManager.instance = new InventoryRuneManager();
        InventoryCostumeManager.instance = new InventoryCostumeManager();
        InventorySoulGearManager.instance = new InventorySoulGearManager();
        InventoryMonsterManager.instance = new InventoryMonsterManager();
        GeneDataManager.instance = new GeneDataManager();
        AttackTeamManager.instance = new AttackTeamManager();
        ArcadeDungeonManager.instance = new ArcadeDungeonManager();
        PVPManager.instance = new PVPManager();
        FriendManager.instance = new FriendManager();
        MailManager.instance = new MailManager();
        AchievementManager.instance = new AchievementManager();
        AchievementEventManager.instance = new AchievementEventManager();
        GuideQuestManager.instance = new GuideQuestManager();
        TutorialManager.instance = new TutorialManager();
        DungeonManager.instance = new DungeonManager();
        ExpeditionManager.instance = new ExpeditionManager();
        ShopManager.instance = new ShopManager();
        LimitCountManager.instance = new LimitCountManager();
        PacketLockManager.instance = new PacketLockManager();
        GuildSystemManager.instance.ClearGuildMyInfo();
        WorldBossRaidManager.instance.InitWorldBossRaidManager();
    }

    /// <summary>
    /// The login is done: the title gives way to the main lobby, or to the battle the device saved
    /// (a battle cut off before the restart): its key is checked by the check of its kind, whose
    /// reply restores its stage. A refused check drops the saved run, and the lobby opens then.
    /// </summary>
    public void EnterLobby()
    {
        SetGameSceneType(GameSceneType.Lobby);
        GUIManager.instance.CloseWindow(WindowType.Login);
        GUIManager.instance.CloseWindow(WindowType.Title);

        GameSnapShotSystem.BasisSnapInfo basis = GameSnapShotSystem.instance.basisSnapInfo;
        if (GameSnapShotSystem.instance.inGameSnapInfo != null
            && SendCheckSavedRunKey(basis))
        {
            StartCoroutine(OpenLobbyIfSavedRunDropped());
            return;
        }

        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    /// <summary>
    /// Waits for the saved run's key check: a restored run leaves the lobby scene; a refused one
    /// drops the snapshot (its handler does), and the game goes on in the main lobby.
    /// </summary>
    IEnumerator OpenLobbyIfSavedRunDropped()
    {
        while (gameSceneType == GameSceneType.Lobby && GameSnapShotSystem.instance.inGameSnapInfo != null)
            yield return null;

        if (gameSceneType == GameSceneType.Lobby)
            GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    static bool SendCheckSavedRunKey(GameSnapShotSystem.BasisSnapInfo basis)
    {
        int dungeonId = basis.lordUser_dungeonID;
        DungeonData dungeon = DungeonDataManager.GetData(dungeonId);
        switch (dungeon != null ? GameRule.GetGameStageTypeFromRegionId(dungeon.regionId) : GameStageType.Basic)
        {
            case GameStageType.Defense:
                int waves = basis.defenseBasis != null && basis.defenseBasis.defenseData != null
                    ? basis.defenseBasis.defenseData.lastClearedWaveCount : 0;
                return NetworkManager.instance.SendCheckDefenseDungeonKey(dungeonId, basis.lordUser_dungeonKey, waves);
            case GameStageType.InfinityDungeon:
                return NetworkManager.instance.SendCheckInfinityDungeonKey(dungeonId, basis.lordUser_dungeonKey);
            case GameStageType.GuildRaidDungeon:
                return NetworkManager.instance.SendCheckGuildRaidKey(dungeonId, basis.lordUser_dungeonKey);
            case GameStageType.WorldBoss:
                return NetworkManager.instance.SendCheckWorldBossRaidKey(dungeonId, basis.lordUser_dungeonKey, basis.worldBossRaidBasis.cycleNo);
            default:
                return NetworkManager.instance.SendCheckDungeonKey(dungeonId, basis.lordUser_dungeonKey);
        }
    }

    /// <summary>
    /// Ends the session on the server; its reply logs out here (ProcessLogOut).
    /// </summary>
    public void LogOut(LogOutType logOutType)
    {
        GameConfig.instance.logOutType = logOutType;
        NetworkManager.instance.SendLogout();
    }

    /// <summary>
    /// The player's data is cleared and the game returns to the title.
    /// </summary>
    public void ProcessLogOut()
    {
        InitializeGame();
        foreach (WindowGUI window in GUIManager.instance.GetOpenedWindows())
        {
            window.CloseWindow();
        }
        GUIManager.instance.OpenWindow(WindowType.Title);
    }

    /// <summary>
    /// Hands the saved stage to GameStage, which spawns it again; the lord's dungeon key and gauge
    /// are the saved run's again.
    /// </summary>
    public void RestoreGameStage(bool useReborn = false)
    {
        SetGameSceneType(GameSceneType.Dungeon);
        LordUserManager.instance.lordUser.dungeonKey = GameSnapShotSystem.instance.basisSnapInfo.lordUser_dungeonKey;
        LordUserManager.instance.lordData.SetLordGauge(GameSnapShotSystem.instance.basisSnapInfo.lordData_lordGauge);
        if (GameStage.instance == null)
        {
            new GameObject("GameStage").AddComponent<GameStage>();
        }
        GameStage.instance.RestoreStage(useReborn);
    }
}
