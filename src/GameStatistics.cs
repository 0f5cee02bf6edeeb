using System;
using System.Collections.Generic;

/// <summary>
/// Measures of play kept for the analytics: what the game reports is kept here, as a log of
/// entries (newest last, at most MaxLogCount). Funnel steps are also handed to TalkingData as
/// missions. Reasons are the callers' own labels; currency amounts are signed (a cost is
/// negative), and a change of 0 is no change and is not logged.
/// </summary>
public class GameStatistics
{
    public static GameStatistics instance = new GameStatistics();

    public const int MaxLogCount = 500;

    /// <summary>
    /// One reported measure. kind is the reporting method's name ("Gold", "OptainEquipment" …),
    /// code what it is about (a table code, an instance id, a dungeon id), amount how much or how
    /// many.
    /// </summary>
    public class Entry
    {
        public string kind;
        public string reason;
        public string code;
        public long amount;
        public DateTime time;

        public override string ToString()
        {
            return string.Format("{0} [{1}] {2} {3}", kind, reason, code, amount);
        }
    }

    public List<Entry> log = new List<Entry>();

    /// <summary>
    /// Seconds the last login request took to be answered.
    /// </summary>
    public float loginLatency;

    public void LoginRatency(float seconds)
    {
        loginLatency = seconds;
        Add("LoginLatency", string.Empty, string.Empty, (long)(seconds * 1000f));
    }

    private void Add(string kind, string reason, string code, long amount)
    {
        Entry entry = new Entry();
        entry.kind = kind;
        entry.reason = reason ?? string.Empty;
        entry.code = code ?? string.Empty;
        entry.amount = amount;
        entry.time = UtilFunc.GetUtcNow();
        log.Add(entry);

        if (log.Count > MaxLogCount)
            log.RemoveRange(0, log.Count - MaxLogCount);
    }

    private void AddCurrency(string kind, string reason, string code, long amount)
    {
        if (amount == 0)
            return;
        Add(kind, reason, code, amount);
    }

    //------------------------------------------------------------ currencies

    /// <summary>
    /// Rubies gained (positive) or spent (negative).
    /// </summary>
    public void Cash(string reason, int amount)
    {
        AddCurrency("Cash", reason, string.Empty, amount);
    }

    /// <summary>
    /// Rubies spent in the shop on a product (shop code in hex); only a spending is logged.
    /// </summary>
    public void CashConsume(string reason, string shopCode, int spentAmount)
    {
        if (spentAmount <= 0)
            return;
        Add("CashConsume", reason, shopCode, spentAmount);
    }

    public void Gold(string reason, int amount)
    {
        AddCurrency("Gold", reason, string.Empty, amount);
    }

    /// <summary>
    /// Coins gained or spent; detail names the coin when there are several (null for the plain
    /// coin).
    /// </summary>
    public void Coin(string reason, int amount, string detail = null)
    {
        AddCurrency("Coin", reason, detail, amount);
    }

    public void Manastone(string reason, int amount)
    {
        AddCurrency("Manastone", reason, string.Empty, amount);
    }

    public void Friendship(string reason, int amount)
    {
        AddCurrency("Friendship", reason, string.Empty, amount);
    }

    /// <summary>
    /// Friend points from a mail (or taken, as the expedition does); the reason is the mail's kind.
    /// </summary>
    public void Friendship(MailSendType sendType, int amount)
    {
        AddCurrency("Friendship", sendType.ToString(), string.Empty, amount);
    }

    public void PVPStaminaCharging(string reason)
    {
        Add("PVPStaminaCharging", reason, string.Empty, 1);
    }

    //------------------------------------------------------------ things gained and lost

    public void OptainCreature(string reason, InventoryCreatureData creature)
    {
        if (creature == null)
            return;
        Add("OptainCreature", reason, CodeOf(creature.dataId), creature.instanceId);
    }

    public void OptainMonster(string reason, MonsterInfo monster)
    {
        if (monster == null)
            return;
        Add("OptainMonster", reason, monster.mon_code, monster.mon_idx);
    }

    public void OptainEquipment(string reason, EquipmentInfo equipment)
    {
        if (equipment == null)
            return;
        Add("OptainEquipment", reason, equipment.equip_code, equipment.equip_idx);
    }

    public void OptainRune(string reason, RuneInfo rune)
    {
        if (rune == null)
            return;
        Add("OptainRune", reason, rune.rune_code, rune.rune_idx);
    }

    /// <summary>
    /// A gene gained (its code in hex).
    /// </summary>
    public void OptainGene(string geneCode)
    {
        Add("OptainGene", string.Empty, geneCode, 1);
    }

    /// <summary>
    /// Equipment used up (as material, traded away): one entry per piece.
    /// </summary>
    public void RemoveEquipment(string reason, List<InventoryEquipmentData> equipments)
    {
        if (equipments == null)
            return;
        foreach (InventoryEquipmentData equipment in equipments)
        {
            if (equipment != null)
                Add("RemoveEquipment", reason, CodeOf(equipment.dataId), equipment.instanceId);
        }
    }

    /// <summary>
    /// Monsters used up as material: one entry per monster.
    /// </summary>
    public void RemoveMonster(string reason, List<InventoryMonsterData> monsters)
    {
        if (monsters == null)
            return;
        foreach (InventoryMonsterData monster in monsters)
        {
            if (monster != null)
                Add("RemoveMonster", reason, CodeOf(monster.dataId), monster.instanceId);
        }
    }

    //------------------------------------------------------------ growth

    /// <summary>
    /// An equipment enhancement: amount is its enhancement count after it, the reason says
    /// whether it worked and whether a special material was used.
    /// </summary>
    public void UpgradeEquipment(InventoryEquipmentData equipment, bool isSuccess, bool isSpecialMaterial)
    {
        if (equipment == null)
            return;
        string result = (isSuccess ? "success" : "fail") + (isSpecialMaterial ? ",special" : string.Empty);
        Add("UpgradeEquipment", result, CodeOf(equipment.dataId), equipment.enchantCount);
    }

    public void SmeltEquipment(InventoryEquipmentData equipment)
    {
        if (equipment == null)
            return;
        Add("SmeltEquipment", string.Empty, CodeOf(equipment.dataId), equipment.instanceId);
    }

    /// <summary>
    /// A potential reroll of a hero: amount is the number of candidates, the reason the slot's
    /// potential code before.
    /// </summary>
    public void CreatureUpgrade(InventoryCreatureData creature, PotentialData beforePotential, List<PotentialData> afterPotentials)
    {
        if (creature == null)
            return;
        string before = beforePotential != null ? beforePotential.code.ToString() : "-1";
        Add("CreatureUpgrade", before, CodeOf(creature.dataId), afterPotentials != null ? afterPotentials.Count : 0);
    }

    /// <summary>
    /// A potential slot levelled up: code is "phase/slot".
    /// </summary>
    public void PotentialLevelUpSlot(int phase, int slotNo)
    {
        Add("PotentialLevelUpSlot", string.Empty, phase + "/" + slotNo, 1);
    }

    /// <summary>
    /// A hero that gained experience by composition: amount is its level after it.
    /// </summary>
    public void EXPCompose(InventoryCreatureData creature)
    {
        if (creature == null)
            return;
        Add("EXPCompose", string.Empty, CodeOf(creature.dataId), creature.level);
    }

    /// <summary>
    /// A hero's level limit broken: amount is its level limit before.
    /// </summary>
    public void LimitBreak(InventoryCreatureData creatureBefore)
    {
        if (creatureBefore == null)
            return;
        Add("LimitBreak", string.Empty, CodeOf(creatureBefore.dataId), creatureBefore.maxLevel);
    }

    /// <summary>
    /// A hero reborn: amount is its grade after it.
    /// </summary>
    public void Rebirth(InventoryCreatureData creature)
    {
        if (creature == null)
            return;
        Add("Rebirth", string.Empty, CodeOf(creature.dataId), creature.grade);
    }

    //------------------------------------------------------------ play

    /// <summary>
    /// A dungeon finished (the dungeon being played).
    /// </summary>
    public void DungeonClear()
    {
        Add("DungeonClear", string.Empty, CodeOf(DungeonManager.instance.curDungeonId), 1);
    }

    /// <summary>
    /// A dungeon of a coocoo region finished (the region being played).
    /// </summary>
    public void CoocooDungeon()
    {
        Add("CoocooDungeon", string.Empty, CodeOf(DungeonManager.instance.curRegionId), 1);
    }

    public void StartExpedition(int memberCount, string regionCode)
    {
        Add("StartExpedition", string.Empty, regionCode, memberCount);
    }

    /// <summary>
    /// The number of game friends now.
    /// </summary>
    public void FriendCount()
    {
        Add("FriendCount", string.Empty, string.Empty, FriendManager.instance.GetCount(FriendType.Game));
    }

    /// <summary>
    /// A friend removed: code is the friend's lord level.
    /// </summary>
    public void RemoveFriend(int friendLordLevel)
    {
        Add("RemoveFriend", string.Empty, friendLordLevel.ToString(), 1);
    }

    /// <summary>
    /// The lobby is reached after login.
    /// </summary>
    public void ReadyToLobby()
    {
        Add("ReadyToLobby", string.Empty, string.Empty, (long)(loginLatency * 1000f));
    }

    /// <summary>
    /// A step of the new player's funnel reached ("08_Create_Nickname"). TalkingData keeps such
    /// steps as missions: the step is begun and completed at once.
    /// </summary>
    public void SendFunnel(string step)
    {
        if (string.IsNullOrEmpty(step))
            return;
        Add("Funnel", string.Empty, step, 1);
        TDGAMission.OnBegin(step);
        TDGAMission.OnCompleted(step);
    }

    private static string CodeOf(int id)
    {
        return id < 0 ? "-1" : id.ToString("X");
    }
}
