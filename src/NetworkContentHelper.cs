/*
 * Turns the login packets into an entered lobby. Each call to ProcessLogin bumps a counter shown
 * on the title window, and does nothing more until the packet lock manager reports every piece of
 * lobby information. Then it unlocks packets. A flagged login error, or a roster with no
 * creatures, resets to the login and title windows. Otherwise it clears stale team slots, runs the
 * lobby setup calls and enters the lobby. ProcessPutonAllEquipment attaches owned costumes, soul
 * gear, equipment and runes to the creatures and lord holding them, and recomputes each creature's
 * dynamic data once at the end.
 */
using UnityEngine;
using Shared;

public class NetworkContentHelper
{
    /// <summary>
    /// Counts calls that get past the scene check, plus two extra steps of a completed login, and
    /// the title window shows it as progress. Example: if the third call is the one that finds all
    /// lobby information, the text shows 3, then 4 before entering the lobby and 5 at the end. It
    /// is never reset here.
    /// </summary>
    private int loginPacketCount;
    public NetworkContentHelper()
    {
    }

    public void ProcessLogin()
    {
        // Runs only while no scene is set, so once a scene is active, later calls are ignored and
        // the counter stops.
        if (GameApp.instance.gameSceneType != GameSceneType.None)
        {
            return;
        }
        TitleGUI_CN titleGUI = (GUIManager.instance.GetWindow(WindowType.Title)) as TitleGUI_CN;
        titleGUI.ChangeWaitText(++loginPacketCount);

        // Calls that arrive before all lobby information only advance the wait text.
        if (PacketLockManager.instance.IsHaveAllLobbyInformation() == false)
        {
            return;
        }
        // Puts the packet timeout back to 120 seconds, the starting value NetworkDefine gives it.
        NetworkDefine.PacketTimeOutSecond = 120.0f;

        // Packets are unlocked before the failure checks, so both the failure path and the lobby
        // path leave sending open.
        PacketLockManager.instance.isAllPacketLock = false;

		// A login error flagged by the lock manager sends the player back to the login and title
		// windows without entering the lobby.
		if (PacketLockManager.instance.isErrorLoginPacket == true)
        {
            PostLoginFailProcess();
            return;
        }

        // With no creatures the player is told so, and PostLoginFailProcess runs only if that
        // message box returns Ok.
        if (InventoryCreatureManager.instance.count <= 0)
        {
            AlarmManager.instance.AlarmClientMessage(Shared.ErrorCodes.ERROR_NOT_FOUND_CREATURE_CODE, OnMessageResultNotHaveCreature, false);
            return;
        }

        // Stays true through the lobby setup calls below and is cleared just before the equipment
        // dictionary load.
        PacketLockManager.instance.isWaitforLobbyEnter = true;

        GameConfig.instance.LoadUserConfig();

        // Clean Attack Team
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Walks a 5 by 5 grid of slots. A slot holding a valid instance ID whose creature
                // is no longer in the inventory is set to -1L, while invalid slots and slots with
                // a creature still owned are left as they are.
                long instanceID = AttackTeamManager.instance.GetMember(i, j);
                if (Global.IsInvalidValue(instanceID))
                    continue;

                if (InventoryCreatureManager.instance.GetItem(instanceID) != null)
                    continue;

                AttackTeamManager.instance.SetMember(i, j, -1L);
            }
        }

        NetworkManager.instance.ChattingConnect();

        ChattingManager.instance.Init();

        TutorialManager.instance.ReSendTutorial();
        InventoryCostumeManager.instance.UpdateGUIList();

        // Gear is attached here, before the lord info and attack team update events below are
        // raised.
        ProcessPutonAllEquipment();

        EventGenerator.instance.UpdateLordInfo(LordFlag.All, LordFlagParameter.None);

        CreatureKindManager.instance.Create();
        DungeonInfinityManager.instance.LoadInfinityDungeonSchedule();

        EventGenerator.instance.UpdateAttackTeam();

        // Second progress step, shown just before entering the lobby.
        titleGUI.ChangeWaitText(++loginPacketCount);
        GameApp.instance.EnterLobby();
        NetworkManager.instance.SendGetMailInfoOnLogin();

        // Players with no guild ask for their invite list, masters ask for join requests, and
        // members refresh guild news. Any other guild user type sends nothing.
        if (GuildSystemManager.instance.guildUserType == GuildUserType.NoMember)
        {
            NetworkManager.instance.SendGuildNewInfoInviteList();
        }
        else if (GuildSystemManager.instance.guildUserType == GuildUserType.Master)
        {
            NetworkManager.instance.SendGuildNewInfoJoinGuildList();
        }
        else if (GuildSystemManager.instance.guildUserType == GuildUserType.Member)
        {
            GuildSystemManager.instance.UpdateGuildNewInfo();
        }

        GameStatistics.instance.ReadyToLobby();
        GameScheduler.instance.StartSchduling();

        PVPManager.instance.InitDimensionBreakMatchingCP();
        DimensionBreakManager.instance.InitMyDimensionBreakInfo();

        AchievementManager.instance.CheckAchievePermanentAccount();

        // Cleared after the setup calls; the dictionary load and the five-star direction step run
        // after it.
        PacketLockManager.instance.isWaitforLobbyEnter = false;

        EquipmentDictionaryManager.instance.LoadEquipmentDictionary();

        // Third progress step, the last one shown for this login.
        titleGUI.ChangeWaitText(++loginPacketCount);

        GUIManager.instance.dungeonGUIManager.DicideFiveStarDirectionWithoutClearRegion();
    }


    /// <summary>
    /// Resets the game, then opens the login window and the title window. It serves both a flagged
    /// login error and an accepted no-creature message.
    /// </summary>
    private void PostLoginFailProcess()
    {
        GameApp.instance.InitializeGame();
        GUIManager.instance.OpenWindow(WindowType.Login);
        GUIManager.instance.OpenWindow(WindowType.Title);
    }

    /// <summary>
    /// Any result other than Ok returns here, so only Ok resets the game.
    /// </summary>
    private void OnMessageResultNotHaveCreature(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResult.ResultType.Ok)
            return;

        PostLoginFailProcess();

    }

    public void ProcessPutonAllEquipment()
    {
        // Dynamic potential updates are switched off while pieces are attached one at a time. They
        // are switched back on at the end, and each creature's dynamic data is recomputed once.
        InventoryCreatureManager.instance.updateDynamicPotentialData = false;

        LordData lordData = LordUserManager.instance.lordData;

        for (int i = 0; i < InventoryCostumeManager.instance.count; i++)
        {
            InventoryCostumeData inventoryCostumeData = InventoryCostumeManager.instance.items[i];

            // Every costume is first added to the retention list of an inventory creature with the
            // same creature ID, whether or not it is worn.
            InventoryCreatureData inventoryCreatureData = InventoryCreatureManager.instance.GetItemAsSameCreature(inventoryCostumeData.data.creatureId);
            if (inventoryCreatureData != null)
            {
                inventoryCreatureData.AddRetentionCostumes(inventoryCostumeData);
            }

            // Lord
            if (GameRule.instance.IsLordTableID(inventoryCostumeData.data.creatureId) == true)
            {
                // Lord costumes go into the lord's retention list, and are put on the lord only
                // when the costume carries a valid creature instance ID.
                lordData.AddRetentionCostumes(inventoryCostumeData.data);

                if (Global.IsValidValue(inventoryCostumeData.creatureInstanceID))
                {
                    lordData.SetCostume(inventoryCostumeData.data);
                }
            }
            // crerature
            else
            {
                // A creature costume is put on only when it is worn. The wearer is looked up by
                // that instance ID rather than by creature ID.
                if (Global.IsInvalidValue(inventoryCostumeData.creatureInstanceID))
                {
                    continue;
                }

                inventoryCreatureData = InventoryCreatureManager.instance.GetItem(inventoryCostumeData.creatureInstanceID);
                if (inventoryCreatureData == null)
                {
                    continue;
                }

                inventoryCreatureData.SetCostome(inventoryCostumeData, false);
            }
        }

        // soul gear
        for (int i = 0; i < InventorySoulGearManager.instance.count; i++)
        {
            InventorySoulGearData inventorySoulGearData = InventorySoulGearManager.instance.items[i];

            // Null entries and entries without data are skipped.
            if (inventorySoulGearData == null)
                continue;

            if (inventorySoulGearData.data == null)
                continue;

            // Soul gear with no creature of the same creature ID is skipped entirely. Worn soul
            // gear is set on that same-kind creature, not looked up by instance ID.
            InventoryCreatureData inventoryCreatureData = InventoryCreatureManager.instance.GetItemAsSameCreature(inventorySoulGearData.data.creatureId);
            if (inventoryCreatureData == null)
                continue;

            inventoryCreatureData.AddRetentionSoulGear(inventorySoulGearData);

            if (Global.IsValidValue(inventorySoulGearData.creatureInstanceID))
            {
                inventoryCreatureData.SetSoulGear(inventorySoulGearData, false);
            }
        }

        // equipment
        foreach (InventoryEquipmentData equipment in InventoryEquipmentManager.instance.usedItems)
        {
            // Equipment and runes mark "not worn" with -1L and are matched to their wearer by
            // instance ID. Each piece set also refreshes that creature's model.
            if (equipment.creatureInstanceID == -1L)
            {
                continue;
            }

            InventoryCreatureData inventoryCreatureData = InventoryCreatureManager.instance.GetItem(equipment.creatureInstanceID);
            if (inventoryCreatureData == null)
            {
                continue;
            }

            inventoryCreatureData.SetEquipment(equipment.instanceId, false);
            inventoryCreatureData.UpdateModel();
        }

        // rune
        foreach (InventoryRuneData rune in InventoryRuneManager.instance.usedItems)
        {
            if (rune.creatureInstanceID == -1L)
            {
                continue;
            }

            InventoryCreatureData inventoryCreatureData = InventoryCreatureManager.instance.GetItem(rune.creatureInstanceID);
            if (inventoryCreatureData == null)
            {
                continue;
            }

            inventoryCreatureData.SetRune(rune.instanceId, false);
            inventoryCreatureData.UpdateModel();
        }

        // Re-enabled before the loop, so each creature's UpdateDynamicData runs with potential
        // updates on.
        InventoryCreatureManager.instance.updateDynamicPotentialData = true;
        foreach (InventoryCreatureData creature in InventoryCreatureManager.instance.items)
        {
            creature.UpdateDynamicData();
        }
    }
}
