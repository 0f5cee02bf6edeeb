/*
 * Exercises the client's handling of hero growth, equipment, rune, costume and soul gear replies.
 * Each test opens a signed-in GameWorld in a using block and seeds the shared singleton managers
 * (heroes, equipment, runes, items, lord) through the helpers. It then registers a canned reply
 * for one command, calls the matching NetworkManager send method and runs the world until that
 * reply is handled. Afterwards it checks the request body, the changed inventories, the lord's
 * currencies, ItemTransfromResultContainer and the event lines gathered by Log. Log must subscribe
 * before the send, and Wear must run after the heroes and their worn pieces are seeded.
 */
using System;
using System.Collections.Generic;
using Shared;
using UnityEngine;
using Xunit;

/// <summary>
/// Hero growth (level, skills, potentials, rebirth, limit break), equipment, runes, costumes and
/// soul gears: each job sent through NetworkManager to the server stand-in and its reply handled.
/// Replies are written with ' for " (J).
/// </summary>
public class GrowthTests
{
    // Table codes (hex) of src/Resources/Tables.
    const string Aria = "100101", Sword = "510101", Armor = "520101", SetSword = "510201";
    const string RuneA = "810101", RuneA3 = "810301", Stone = "600201", OptionStone = "600301", Gear = "910011";
    /// <summary>
    /// A reply whose only field is an error code. The failure tests expect the client to leave
    /// inventories and currencies as they were. It is written with ' like the other replies so that
    /// Answer passes it through J.
    /// </summary>
    static readonly string Fail = "{'ERROR':" + ErrorCodes.ERROR_RESERVE_ERROR + "}";

    /// <summary>
    /// Shorthand for the NetworkManager singleton that every send in these tests goes through.
    /// </summary>
    static NetworkManager Net
    {
        get { return NetworkManager.instance; }
    }

    /// <summary>
    /// Every single quote becomes a double quote, so no text inside a reply written here can hold
    /// an apostrophe. For example {'ERROR':0} becomes {"ERROR":0}.
    /// </summary>
    static string J(string json)
    {
        return json.Replace('\'', '"');
    }

    /// <summary>
    /// The world is returned already signed in, and every test disposes it at the end of its using
    /// block.
    /// </summary>
    static GameWorld World()
    {
        GameWorld world = new GameWorld();
        world.SignIn();
        return world;
    }

    /// <summary>
    /// Sets the reply to cmd, sends, runs until it is handled and checks nothing threw; returns
    /// the events raised meanwhile (Log).
    /// </summary>
    static List<string> Answer(GameWorld world, string cmd, string reply, Action send)
    {
        // The log subscribes to the events before the send. Events raised while the reply is
        // handled are therefore captured, while events raised by earlier setup calls are not.
        List<string> log = Log();
        // Replies are keyed by command name, so the reply has to be registered before send()
        // issues that command.
        world.server.SetReply(cmd, J(reply));
        send();
        world.RunUntilAnswered();
        // Fails the test if anything was recorded in EngineLoop.Exceptions while the world ran.
        Assert.Empty(EngineLoop.Exceptions);
        return log;
    }

    static void Sent(GameWorld world, string cmd, string part)
    {
        // This is a substring match on the last request for cmd. A fragment naming two keys, such
        // as 'crs_idx':11,'equip_idx':21, passes only if the body has them next to each other in
        // that order.
        Assert.Contains(J(part), world.LastRequest(cmd));
    }

    // The player's pieces, as the login handlers add them (Wear is the login's last step, which
    // puts what the inventories say is worn on the heroes).
    static InventoryCreatureData Hero(long idx, int level = 10, List<PotentialInfo> potentials = null)
    {
        // The level is cast to byte, so a value above 255 wraps (256 becomes 0). potentials may be
        // null, as in every call except PotentialHero. The hero is added as LordType.Mine.
        CreatureInfo info = new CreatureInfo { crs_idx = idx, crs_code = Aria, grade = 1, crs_level = (byte)level, experience = 0, potentials = potentials };
        InventoryCreatureManager.instance.AddOwnedCreature(new InventoryCreatureData(info, LordType.Mine));
        // The object is fetched back from the manager, so tests assert on the same instance the
        // reply handlers update.
        return InventoryCreatureManager.instance.GetItem(idx);
    }

    static InventoryEquipmentData Equipment(long idx, string code, long crsIdx = -1, int enchant = 0, short belong = -1)
    {
        // A crsIdx of -1 means the piece sits in the bag. Passing a hero's idx marks it worn, but
        // it only reaches the hero's list once Wear runs. max_enchant_cnt is fixed at 15 and
        // belong_count defaults to -1.
        return InventoryEquipmentManager.instance.UpdateItem(new EquipmentInfo { equip_idx = idx, equip_code = code, crs_idx = crsIdx, enchant_cnt = enchant, max_enchant_cnt = 15, belong_count = belong });
    }

    static InventoryRuneData Rune(long idx, string code, long crsIdx = -1, int enchant = 0)
    {
        // Runes follow the same convention: crs_idx -1 means not mounted. belong_count is fixed at
        // -1.
        return InventoryRuneManager.instance.UpdateItem(new RuneInfo { rune_idx = idx, rune_code = code, crs_idx = crsIdx, enchant_cnt = enchant, belong_count = -1 });
    }

    static void Item(long idx, string code, int count)
    {
        // The code is kept as the hex text that Count and the log compare against.
        InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = idx, item_code = code, item_count = count });
    }

    static string It(long idx, string code, int count)
    {
        // Builds one item object in the reply's quote style. The code is quoted as text, while idx
        // and count are written as numbers.
        return "{'item_idx':" + idx + ",'item_code':'" + code + "','item_count':" + count + "}";
    }

    static int Count(string code)
    {
        // Table codes are hex text, so "30001" is looked up as 0x30001, which is 196609.
        return InventoryItemManager.instance.GetItemCount(Convert.ToInt32(code, 16));
    }

    static InventoryEquipmentData Held(long idx)
    {
        // Returns null once a reply has removed the piece, which is how the removal tests check
        // it.
        return InventoryEquipmentManager.instance.GetItem(idx);
    }

    static void Wear()
    {
        // Must be called after the heroes and their worn pieces are added. Pieces seeded later are
        // not put on.
        Net.networkContentHelper.ProcessPutonAllEquipment();
    }

    static LordUser Lord
    {
        get { return LordUserManager.instance.lordUser; }
    }

    static void Gold(int gold)
    {
        // Sets gold and zeroes cash_gold. The gold-cost figures asserted below start from this
        // value.
        LordUserManager.instance.UpdateServerData(new LordInfo { gold = gold, cash_gold = 0 });
    }

    static string HeroJson(long idx, int level, int grade = 1, string extra = "")
    {
        // extra is pasted inside the object right after crs_level, so it must begin with a comma,
        // as in ",'skill_level_01':3".
        return "{'crs_idx':" + idx + ",'crs_code':'" + Aria + "','grade':" + grade + ",'crs_level':" + level + extra + "}";
    }

    /// <summary>Hero 11 with potential 1001 (grade 1) in slot 1, and 100 mana stones.</summary>
    static InventoryCreatureData PotentialHero()
    {
        LordUserManager.instance.UpdateServerData(new LordInfo { manastone = 100 });
        // The potential's idx 900 is the id that the reroll and slot-upgrade sends name. Slot 1 is
        // potentials[0] on the hero.
        return Hero(11, 10, new List<PotentialInfo> { new PotentialInfo { idx = 900, pt_no = 1, pt_code = 1001, pt_phase = 1, pt_level = 1 } });
    }

    static string Potential(long idx, int code, int phase = 1, int level = 1, int slot = 1)
    {
        // pt_no is the slot number. For example, Potential(902, 1002, 1, 1, 2) fills slot 2, which
        // the hero exposes as potentials[1].
        return "{'idx':" + idx + ",'pt_no':" + slot + ",'pt_code':" + code + ",'pt_phase':" + phase + ",'pt_level':" + level + "}";
    }

    /// <summary>A ten-fold reroll of hero 11's slot 1: candidate 4 (code 1004, grade 4) is the strongest.</summary>
    static string Multi(bool isUpdate)
    {
        // idx 950 is the batch id that the ten-fold select later passes back. crs_idx 11 is what
        // the restore test expects as the base hero. pt_code1 through pt_code10 are the ten
        // candidates.
        return "{'idx':950,'crs_idx':11,'pt_no':1,'pt_phase':1,'pt_level':1,'pt_code1':1001,'pt_code2':1002,'pt_code3':1003,'pt_code4':1004," +
            "'pt_code5':1001,'pt_code6':1001,'pt_code7':1002,'pt_code8':1001,'pt_code9':1003,'pt_code10':1001,'is_update':" + (isUpdate ? "true" : "false") + "}";
    }

    /// <summary>Replies rerolling hero 11's slot 1: to 1003 (grade 3), 80 mana stones left; ten-fold (Multi), 20 left.</summary>
    static readonly string Reroll = "{'ERROR':0,'lord_info':{'manastone':80},'potential_info':" + Potential(901, 1003) + "}";
    /// <summary>
    /// Both constants set the lord's mana stones through lord_info. The tests expect 100 to drop to
    /// 80 after Reroll and to 20 after Tenfold.
    /// </summary>
    static readonly string Tenfold = "{'ERROR':0,'lord_info':{'manastone':20},'potential_info':" + Multi(true) + "}";

    /// <summary>The events the growth windows listen to, as text.</summary>
    static List<string> Log()
    {
        List<string> log = new List<string>();
        EventGenerator g = EventGenerator.instance;
        // Each subscriber writes a prefix and the event's fields separated by spaces. Tests match
        // these exact strings, so changing a format here changes what every test expects.
        g.OnInventoryCreature += (e, id, ok) => log.Add("Creature " + e + " " + id);
        g.OnEquipInventory += (e, id, ok, crs) => log.Add("Equip " + e + " " + id + " " + ok + " " + crs);
        g.OnMultipleEquipInventory += (e, ids, ok, crs) => log.Add("Equips " + e + " " + string.Join(",", ids) + " " + string.Join(",", crs));
        g.OnRuneInventory += (e, id, ok, crs) => log.Add("Rune " + e + " " + id + " " + ok + " " + crs);
        g.OnMultipleRuneInventory += (e, ids, ok, crs) => log.Add("Runes " + e + " " + string.Join(",", ids) + " " + string.Join(",", crs));
        // The item id is printed in hex so that the line matches the table code. For example,
        // 0x30001 is printed as "Item UpdateItem 30001".
        g.OnItemInventory += (e, id, data) => log.Add("Item " + e + " " + id.ToString("X"));
        g.OnUpdateEquipGoodsGet += (t, id, shop) => log.Add("Goods " + t + " " + id);
        g.OnCostume += (e, id, inst, crs) => log.Add("Costume " + e + " " + inst + " " + crs);
        g.OnSoulGearEvent += (e, id, inst) => log.Add("SoulGear " + e + " " + inst);
        g.OnLordInfo += (f, p) => log.Add("Lord " + f);
        g.OnChangeEventCoin += s => log.Add("Coin " + s);
        g.OnUpdatePotentialRestore += r => log.Add("Restore " + r);
        // Only the before and after levels are logged. A jump from 5 to 14 appears as "LevelUp
        // 5>14".
        g.OnUpdateCreatureLevelUP += (id, before, after, grade) => log.Add("LevelUp " + before + ">" + after);
        return log;
    }

    // ---- Hero: level, skill ----

    [Fact]
    public void SummingExpLevelsTheHeroUpAndTakesTheMaterialsAndGold()
    {
        // Hero 11 at level 5 uses monster 501 as material. The expected numbers fit cost = start
        // gold − left_gold − left_cash_gold: 10000 − 7000 − 1500 = 1500. Meanwhile the lord's gold
        // is expected to become 7000. An s_result of 1 is expected to map to ResultType.Great. The
        // jump to level 14 is expected to raise an alarm that partner slot 1 opened.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11, 5);
            InventoryMonsterManager.instance.UpdateItem(new MonsterInfo { mon_idx = 501, mon_code = "200201", mon_level = 1 });
            Gold(10000);
            List<string> log = Answer(world, "SUMEXP_CREATURE", "{'ERROR':0,'left_gold':7000,'left_cash_gold':1500,'s_result':1,'creature':" + HeroJson(11, 14) + "}",
                () => Net.SendSumExpCreature(11, new List<long> { 501 }));

            Sent(world, "SUMEXP_CREATURE", "'stuff_idx_list':[501]");
            Assert.Equal(14, hero.level);
            // The material monster is expected to be gone from its manager after the reply.
            Assert.Null(InventoryMonsterManager.instance.GetItem(501L));
            Assert.Equal(7000, Lord.gold);
            Assert.Equal(1500, ItemTransfromResultContainer.instance.creatureEXPResult.costGold);
            Assert.Equal(ResultType.Great, ItemTransfromResultContainer.instance.creatureEXPResult.resultType);
            Assert.Contains("LevelUp 5>14", log);
            Assert.Equal("Aria: partner slot 1 is now open!", AlarmManager.instance.current.messageText);
        }
    }

    /// <summary>
    /// A skill level-up reply carries both the updated hero and the item's remaining count. Here
    /// the count goes from 5 to 4, so the item is updated rather than removed.
    /// </summary>
    [Fact]
    public void LevellingASkillUpdatesTheHeroAndTheOverMaxItem()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            Item(71, "30001", 5);
            List<string> log = Answer(world, "SKILL_LEVELUP_CREATURE", "{'ERROR':0,'gene_info':{'gene_code':'700001'},'creature':" + HeroJson(11, 10, 1, ",'skill_level_01':3") +
                ",'item_info':" + It(71, "30001", 4) + "}", () => Net.SendSkillLevelupCreature(0x700001, 0x1234));

            // The gene and skill ids are sent as hex text: 0x700001 becomes '700001' and 0x1234
            // becomes '1234'.
            Sent(world, "SKILL_LEVELUP_CREATURE", "'gene_code':'700001','skill_code':'1234'");
            // skill_level_01 is expected to land in skillLevels[0].
            Assert.Equal(3, hero.skillLevels[0]);
            Assert.Equal(4, Count("30001"));
            Assert.Contains("Creature SkillLevel 11", log);
            Assert.Contains("Item UpdateItem 30001", log);
        }
    }

    /// <summary>
    /// A remaining count of 0 is expected to remove item 71 and raise RemoveItem without an
    /// UpdateItem.
    /// </summary>
    [Fact]
    public void AnItemUsedUpByASkillLevelUpIsRemoved()
    {
        using (GameWorld world = World())
        {
            Hero(11);
            Item(71, "30001", 1);
            List<string> log = Answer(world, "SKILL_LEVELUP_CREATURE", "{'ERROR':0,'gene_info':{'gene_code':'700001'},'creature':" + HeroJson(11, 10) +
                ",'item_info':" + It(71, "30001", 0) + "}", () => Net.SendSkillLevelupCreature(0x700001, 0x1234));

            Assert.Null(InventoryItemManager.instance.GetItem(71L));
            Assert.Contains("Item RemoveItem 30001", log);
            Assert.DoesNotContain("Item UpdateItem 30001", log);
        }
    }

    // ---- Hero: potentials (grade-up) ----

    [Fact]
    public void RerollingAPotentialKeepsBothForTheChoiceAndTakesManaStones()
    {
        // The reroll reply carries the new potential, but the hero keeps 1001 until a select or
        // rollback follows. The new one sits in the result for the choice. Going from grade 1 to
        // grade 3 is two grades, so the expected after power is the starting combat power plus 2 ×
        // PowerPerPotentialGrade.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            int power = GameRule.GetCombatPower(hero);
            List<string> log = Answer(world, "GRADEUP_CREATURE", Reroll,
                () => Net.SendPotentialRenovate(11, 900));

            CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
            Assert.Equal(1001, result.beforePotential.code);
            Assert.Equal((PotentialGrade)3, result.resultType);
            Assert.Equal(power + 2 * GameRule.PowerPerPotentialGrade, result.afterCombatPower[0]);
            Assert.Equal(1001, hero.potentials[0].code);
            Assert.Equal(80, Lord.manaStone);
            Assert.Contains("Creature PotentialUpgrade 11", log);
        }
    }

    /// <summary>
    /// A failed reroll is expected to log only the fail event, with id -1, and to raise an alarm.
    /// Mana stones stay at 100.
    /// </summary>
    [Fact]
    public void AFailedRerollTellsTheWindowAndTheAlarmAndChangesNothing()
    {
        using (GameWorld world = World())
        {
            PotentialHero();
            List<string> log = Answer(world, "GRADEUP_CREATURE", Fail, () => Net.SendPotentialRenovate(11, 900));

            Assert.Equal(new List<string> { "Creature PotentialFailUpgrade -1" }, log);
            Assert.NotNull(AlarmManager.instance.current);
            Assert.Equal(100, Lord.manaStone);
        }
    }

    /// <summary>
    /// A select follows the reroll. Its reply moves 1003 into slot 1, replacing 1001.
    /// </summary>
    [Fact]
    public void SelectingTheRerolledPotentialPutsItOnTheHero()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            Answer(world, "GRADEUP_CREATURE", Reroll,
                () => Net.SendPotentialRenovate(11, 900));
            List<string> log = Answer(world, "SELLECT_GRADEUP_CREATURE", "{'ERROR':0,'potential_info':" + Potential(901, 1003) + "}",
                () => Net.SendSelectPotentialGradeUPCreature(11, 901));

            Assert.Equal(1003, hero.potentials[0].code);
            Assert.Contains("Creature PotentialUpgradeSelect 11", log);
        }
    }

    [Fact]
    public void RollingARerollBackKeepsTheOldPotential()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            Answer(world, "GRADEUP_CREATURE", Reroll,
                () => Net.SendPotentialRenovate(11, 900));
            // The rollback names the rerolled potential 901 and is expected to send it as
            // rollback_idx. The reply restores 900/1001, and the logged event carries -1 rather
            // than the hero id.
            List<string> log = Answer(world, "ROLLBACK_GRADEUP_CREATURE", "{'ERROR':0,'potential':" + Potential(900, 1001) + "}",
                () => Net.Send_RollbackGradeUpCreature(11, 901));

            Sent(world, "ROLLBACK_GRADEUP_CREATURE", "'rollback_idx':901");
            Assert.Equal(1001, hero.potentials[0].code);
            Assert.Contains("Creature PotentialUpgradeRollback -1", log);
        }
    }

    /// <summary>
    /// The ten candidates are kept in afterPotentials. The expected resultType of grade 4 matches
    /// 1004, the strongest candidate in Multi. The batch id 950 is kept for the later select.
    /// </summary>
    [Fact]
    public void ATenfoldRerollKeepsTenCandidatesAndShowsTheStrongest()
    {
        using (GameWorld world = World())
        {
            PotentialHero();
            List<string> log = Answer(world, "GRADEUP_MULTI_CREATURE", Tenfold,
                () => Net.SendPotential10Renovate(11, 900));

            CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
            Assert.Equal(950, result.potentialMulitiID);
            Assert.Equal(10, result.afterPotentials.Count);
            Assert.Equal((PotentialGrade)4, result.resultType);
            Assert.Equal(20, Lord.manaStone);
            Assert.Contains("Creature PotentialUpgrade 11", log);
        }
    }

    /// <summary>
    /// Choice index 3 is zero-based, and the request is expected to carry 'selected_num':4. The
    /// fourth candidate, 1004, ends up on the hero.
    /// </summary>
    [Fact]
    public void ChoosingOneOfTenPutsItOnTheHeroAndNumbersItFromOne()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            Answer(world, "GRADEUP_MULTI_CREATURE", Tenfold,
                () => Net.SendPotential10Renovate(11, 900));
            List<string> log = Answer(world, "SELLECT_GRADEUP_MULTI_CREATURE", "{'ERROR':0,'potential_info':" + Potential(902, 1004) + "}",
                () => Net.SendSelectPotentialGradeUP10Creature(11, 900, 950, 3));

            Sent(world, "SELLECT_GRADEUP_MULTI_CREATURE", "'selected_num':4");
            Assert.Equal(1004, hero.potentials[0].code);
            Assert.Contains("Creature PotentialUpgradeSelect 11", log);
        }
    }

    /// <summary>
    /// Passing -1 is expected to be sent unchanged as 'selected_num':-1. The reply's potential_info
    /// has idx -1, and the test expects the hero to keep 1001 and the log to hold just the rollback
    /// event. No ten-fold reroll runs first.
    /// </summary>
    [Fact]
    public void ChoosingNoneOfTenIsARollback()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            List<string> log = Answer(world, "SELLECT_GRADEUP_MULTI_CREATURE", "{'ERROR':0,'potential_info':" + Potential(-1, 1004) + "}",
                () => Net.SendSelectPotentialGradeUP10Creature(11, 900, 950, -1));

            Sent(world, "SELLECT_GRADEUP_MULTI_CREATURE", "'selected_num':-1");
            Assert.Equal(1001, hero.potentials[0].code);
            Assert.Equal(new List<string> { "Creature PotentialUpgradeRollback -1" }, log);
        }
    }

    /// <summary>
    /// The restore reply uses the same Multi shape. Its crs_idx 11 becomes baseCreatureInstanceId,
    /// and the only event is Restore RestoreExist.
    /// </summary>
    [Fact]
    public void AnUnfinishedTenfoldRerollIsRestoredFromTheServer()
    {
        using (GameWorld world = World())
        {
            PotentialHero();
            List<string> log = Answer(world, "GET_GRADEUP_MULTI_CREATURE", "{'ERROR':0,'potential_info':" + Multi(true) + "}", () => Net.SendGetPotentialMultiListForRestore());

            CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
            Assert.Equal(11, result.baseCreatureInstanceId);
            Assert.Equal(10, result.afterPotentials.Count);
            Assert.Equal((PotentialGrade)4, result.resultType);
            Assert.Equal(new List<string> { "Restore RestoreExist" }, log);
        }
    }

    /// <summary>
    /// The send passes -1 as the second argument. The reply's slot 2 lands in potentials[1], and
    /// left_manastone 70 replaces the 100. Unlike the other potential events, the logged id is the
    /// potential's 902, not the hero's 11.
    /// </summary>
    [Fact]
    public void UnlockingAPotentialSlotFillsItAndTakesManaStones()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            List<string> log = Answer(world, "UNLOCK_POTENTIAL", "{'ERROR':0,'left_manastone':70,'potential':" + Potential(902, 1002, 1, 1, 2) + "}",
                () => Net.SendUnlockPotential(11, -1));

            Assert.Equal(1002, hero.potentials[1].code);
            Assert.Equal(70, Lord.manaStone);
            Assert.Contains("Creature UnlockPotential 902", log);
        }
    }

    /// <summary>
    /// A phase rise from 1 to 2 in slot 1 is expected to raise an alarm whose text starts with the
    /// slot and the new phase.
    /// </summary>
    [Fact]
    public void UpgradingAPotentialSlotRaisesItsPhaseAndSaysSo()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            List<string> log = Answer(world, "UPGRADE_POTENTIAL_SLOT", "{'ERROR':0,'left_manastone':40,'potential':" + Potential(900, 1001, 2) + "}",
                () => Net.SendUpgradePotentialSlot(11, 900));

            Assert.Equal(2, hero.potentials[0].phase);
            Assert.Equal(40, Lord.manaStone);
            Assert.Contains("Creature UpgradePotentialSlot 11", log);
            Assert.StartsWith("Aria's potential slot 1 reached phase 2.\n", AlarmManager.instance.current.messageText);
        }
    }

    /// <summary>
    /// Here only the level rises, from 1 to 2, while the phase stays 1. The test expects no alarm.
    /// It also expects left_manastone -1 to leave the lord's 100 mana stones untouched.
    /// </summary>
    [Fact]
    public void AnUpgradeAboveLevelOneIsNotAnnounced()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = PotentialHero();
            Answer(world, "UPGRADE_POTENTIAL_SLOT", "{'ERROR':0,'left_manastone':-1,'potential':" + Potential(900, 1001, 1, 2) + "}",
                () => Net.SendUpgradePotentialSlot(11, 900));

            Assert.Equal(2, hero.potentials[0].level);
            Assert.Equal(100, Lord.manaStone);
            Assert.Null(AlarmManager.instance.current);
        }
    }

    // ---- Hero: rebirth, limit break ----

    [Fact]
    public void ARebirthRaisesTheGradeAndTheLevelLimitAndCostsGold()
    {
        // The hero is at level 30 with 5000 gold. The reply sets grade 2, level 1, a level limit
        // of 40 and gold 3800. The expected costGold of 1200 is 5000 − 3800, and pastLevel keeps
        // the level held before the rebirth, 30. Reaching grade 2 is expected to open partner slot
        // 2.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11, 30);
            Gold(5000);
            List<string> log = Answer(world, "REBIRTH_CREATURE", "{'ERROR':0,'rebirth_creature':" + HeroJson(11, 1, 2) + ",'creature_level_max':{'crs_idx':11,'level_max':40},'lord_info':{'gold':3800}}",
                () => Net.SendRebirthCreature(11));

            Assert.Equal(2, hero.grade);
            Assert.Equal(40, hero.maxLevel);
            CreatureRebirthResult result = ItemTransfromResultContainer.instance.creatureRebirthResult;
            Assert.Equal(1200, result.costGold);
            Assert.Equal(30, result.pastLevel);
            Assert.Equal(3800, Lord.gold);
            Assert.Contains("Lord Gold", log);
            Assert.Contains("Creature Rebirth 11", log);
            Assert.Equal("Aria: partner slot 2 is now open!", AlarmManager.instance.current.messageText);
        }
    }

    /// <summary>
    /// With an item the reply has no lord_info. Gold is expected to stay 5000 with no Lord event,
    /// and the used-up item 72 is removed.
    /// </summary>
    [Fact]
    public void ARebirthWithAnItemUsesTheItemAndNoGold()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11, 30);
            Item(72, "250001", 1);
            Gold(5000);
            List<string> log = Answer(world, "REBIRTH_CREATURE_USE_ITEM", "{'ERROR':0,'creature':" + HeroJson(11, 1, 2) + ",'item_list':[" + It(72, "250001", 0) + "]}",
                () => Net.SendInstantlyRebirthCreature(11, 72));

            Assert.Equal(2, hero.grade);
            Assert.Null(InventoryItemManager.instance.GetItem(72L));
            Assert.Equal(5000, Lord.gold);
            Assert.DoesNotContain(log, l => l.StartsWith("Lord"));
        }
    }

    /// <summary>
    /// A limit break raises maxLevel from the reply's creature_level_max, to 70 here, and is
    /// expected to log the same Rebirth event as a rebirth. Item 73 drops from 3 to 1, and gold
    /// goes to 3800.
    /// </summary>
    [Fact]
    public void ALimitBreakRaisesTheLevelLimitAndTakesGoldAndItems()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11, 60);
            Item(73, "30002", 3);
            Gold(5000);
            List<string> log = Answer(world, "CREATURE_TRANSCEND", "{'ERROR':0,'lord_info':{'gold':3800},'creature_level_max':{'crs_idx':11,'level_max':70},'creature':" + HeroJson(11, 60) +
                ",'item_list':[" + It(73, "30002", 1) + "]}", () => Net.SendLimitBreakCreature(11));

            Assert.Equal(70, hero.maxLevel);
            Assert.Equal(1, Count("30002"));
            Assert.Equal(3800, Lord.gold);
            Assert.Contains("Creature Rebirth 11", log);
        }
    }

    // ---- Equipment ----

    [Fact]
    public void SettingEquipmentPutsItOnTheHero()
    {
        // The equip_state 'E' entry for piece 21 on hero 11 is expected to put the sword on the
        // hero and flag the model for an update.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventoryEquipmentData sword = Equipment(21, Sword);
            List<string> log = Answer(world, "SET_EQUIPMENT", "{'ERROR':0,'equips':[{'equip_idx':21,'crs_idx':11,'equip_state':'E'}]}", () => Net.SendSetEquipment(11, 21));

            Sent(world, "SET_EQUIPMENT", "'crs_idx':11,'equip_idx':21");
            Assert.Contains(sword, hero.equipments);
            Assert.True(hero.isNeedUpdateModel);
            Assert.Contains("Equip SetEquipment 21 True 11", log);
        }
    }

    [Fact]
    public void EquipmentTheServerDiscardsIsTakenOffAndRemoved()
    {
        // Sword 22 is worn first. The reply marks 22 with 'D' and 21 with 'E'. The test expects 22
        // to leave both the hero and the inventory, and 21 to be the only worn piece.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            Equipment(21, Sword);
            Equipment(22, Sword, 11);
            Wear();
            Answer(world, "SET_EQUIPMENT", "{'ERROR':0,'equips':[{'equip_idx':22,'crs_idx':11,'equip_state':'D'},{'equip_idx':21,'crs_idx':11,'equip_state':'E'}]}",
                () => Net.SendSetEquipment(11, 21));

            Assert.Null(Held(22));
            Assert.Equal(new[] { 21L }, hero.equipments.ConvertAll(e => e.instanceId));
        }
    }

    /// <summary>
    /// The error reply is expected to raise an alarm, leave the hero bare and raise no logged
    /// event.
    /// </summary>
    [Fact]
    public void AFailedSetEquipmentIsAlarmedAndPutsNothingOn()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            Equipment(21, Sword);
            List<string> log = Answer(world, "SET_EQUIPMENT", Fail, () => Net.SendSetEquipment(11, 21));

            Assert.NotNull(AlarmManager.instance.current);
            Assert.Empty(hero.equipments);
            Assert.Empty(log);
        }
    }

    /// <summary>
    /// Both ids go out as one equip_idx_list. The hero's list is expected to keep the reply's
    /// order, 21 then 23.
    /// </summary>
    [Fact]
    public void SettingAListOfEquipmentPutsAllOn()
    {
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            Equipment(21, Sword);
            Equipment(23, Armor);
            List<string> log = Answer(world, "SET_EQUIPMENT_LIST", "{'ERROR':0,'equips':[{'equip_idx':21,'crs_idx':11,'equip_state':'E'},{'equip_idx':23,'crs_idx':11,'equip_state':'E'}]}",
                () => Net.SendSetEquipmentList(11, new List<long> { 21, 23 }));

            Sent(world, "SET_EQUIPMENT_LIST", "'equip_idx_list':[21,23]");
            Assert.Equal(new[] { 21L, 23L }, hero.equipments.ConvertAll(e => e.instanceId));
            Assert.Contains("Equip SetEquipment 21 True 11", log);
        }
    }

    [Fact]
    public void TakingEquipmentOffFreesItAndKeepsTheBoundCount()
    {
        // The sword starts worn with belong_count 0. The reply's state 'I' with belong_count 1 is
        // expected to take it off and set unSetCount to 1. The event carries -1 as the piece id.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventoryEquipmentData sword = Equipment(21, Sword, 11, 0, 0);
            Wear();
            List<string> log = Answer(world, "EQUIPMENT_UNDRESS", "{'ERROR':0,'equips':[{'equip_idx':21,'crs_idx':11,'equip_state':'I','belong_count':1}]}",
                () => Net.SendTakeOffEquipment(11, new List<long> { 1 }, "shop"));

            // The list passed to the send is expected to go out as grade_list.
            Sent(world, "EQUIPMENT_UNDRESS", "'grade_list':[1]");
            Assert.Empty(hero.equipments);
            Assert.Equal(1, sword.unSetCount);
            Assert.Contains("Equip SetEquipment -1 True 11", log);
        }
    }

    [Fact]
    public void ExchangingEquipmentSwapsItBetweenTwoHeroes()
    {
        // The swap reply moves 21 to hero 12 and 22 to hero 11. The test expects one multi-piece
        // event listing the pieces 21,22 and the heroes 11,12.
        using (GameWorld world = World())
        {
            InventoryCreatureData first = Hero(11), second = Hero(12);
            Equipment(21, Sword, 11);
            Equipment(22, Sword, 12);
            Wear();
            List<string> log = Answer(world, "EQUIPMENT_SWAP", "{'ERROR':0,'equips':[{'equip_idx':21,'crs_idx':12,'equip_state':'E'},{'equip_idx':22,'crs_idx':11,'equip_state':'E'}]}",
                () => Net.SendExchangeEquipment(11, 12, new List<long> { 1 }, ""));

            Assert.Equal(22, first.equipments[0].instanceId);
            Assert.Equal(21, second.equipments[0].instanceId);
            Assert.Contains("Equips SetEquipments 21,22 11,12", log);
        }
    }

    [Fact]
    public void GradingUpEquipmentRaisesItsEnchantAndCostsGold()
    {
        // The sword is seeded before the hero, and Wear still puts it on. The expected numbers fit
        // cost = start gold − left_gold − left_cash_gold: 10000 − 7000 − 500 = 2500. The enchant
        // goes from 3 to 4.
        using (GameWorld world = World())
        {
            InventoryEquipmentData sword = Equipment(21, Sword, 11, 3);
            Hero(11);
            Wear();
            Gold(10000);
            List<string> log = Answer(world, "GRADEUP_EQUIPMENT", "{'ERROR':0,'left_gold':7000,'left_cash_gold':500,'is_success':true,'equipment':{'equip_idx':21,'crs_idx':11,'equip_code':'" + Sword + "','enchant_cnt':4}}",
                () => Net.SendGradeUpEquipment(21, false));

            // Without a material piece the request is expected to carry 'stuff_idx':-1.
            Sent(world, "GRADEUP_EQUIPMENT", "'base_idx':21,'stuff_idx':-1");
            EquipmentGradeUPResult result = ItemTransfromResultContainer.instance.equipmentGradeUPResult;
            Assert.Equal(2500, result.costGold);
            Assert.Equal(3, result.pastEnchantCount);
            Assert.Equal(4, result.currentEnchantCount);
            Assert.Equal(7000, Lord.gold);
            Assert.Contains("Equip Upgrade 21 True 11", log);
        }
    }

    [Fact]
    public void AFailedGradeUpKeepsThePieceButTakesTheGold()
    {
        // A reply with is_success false and no equipment leaves enchant at 3. It still sets gold
        // from left_gold, 10000 to 9000, and the event reports False with -1 for the unworn piece.
        using (GameWorld world = World())
        {
            InventoryEquipmentData sword = Equipment(21, Sword, -1, 3);
            Gold(10000);
            List<string> log = Answer(world, "GRADEUP_EQUIPMENT", "{'ERROR':0,'left_gold':9000,'left_cash_gold':0,'is_success':false}", () => Net.SendGradeUpEquipment(21, false));

            Assert.Equal(3, sword.enchantCount);
            Assert.Equal(ResultType.Fail, ItemTransfromResultContainer.instance.equipmentGradeUPResult.resultType);
            Assert.Equal(9000, Lord.gold);
            Assert.Contains("Equip Upgrade 21 False -1", log);
        }
    }

    [Fact]
    public void AGradeUpWithAnEndedCoinEventGoesToTheCoinWindowNotTheAlarm()
    {
        // Passing true is expected to send 'use_event_coin':true. The expected handling of
        // ERROR_ECOIN_NOT_FOUND_EVENT is a single Coin ServerError event with no alarm.
        using (GameWorld world = World())
        {
            Equipment(21, Sword, -1, 3);
            List<string> log = Answer(world, "GRADEUP_EQUIPMENT", "{'ERROR':" + ErrorCodes.ERROR_ECOIN_NOT_FOUND_EVENT + "}", () => Net.SendGradeUpEquipment(21, true));

            Sent(world, "GRADEUP_EQUIPMENT", "'use_event_coin':true");
            Assert.Equal(new List<string> { "Coin ServerError" }, log);
            Assert.Null(AlarmManager.instance.current);
        }
    }

    [Fact]
    public void AnAutoGradeUpAlwaysSucceedsAndRemovesAnItemUsedUp()
    {
        // The send takes no target level, yet the request is expected to carry
        // 'set_enchant_cnt':9. The reply's enchant_cnt 10 is what the piece ends with, and item 74
        // at count 0 is removed.
        using (GameWorld world = World())
        {
            InventoryEquipmentData sword = Equipment(21, SetSword, -1, 3);
            Item(74, "30001", 2);
            List<string> log = Answer(world, "EQUIPMENT_AUTO_GRADEUP", "{'ERROR':0,'left_gold':0,'left_cash_gold':0,'equipment':{'equip_idx':21,'equip_code':'" + SetSword + "','enchant_cnt':10}," +
                "'item':" + It(74, "30001", 0) + "}", () => Net.SendDecidedGradeUpEquipment(21));

            Sent(world, "EQUIPMENT_AUTO_GRADEUP", "'set_enchant_cnt':9");
            Assert.Equal(10, sword.enchantCount);
            Assert.Null(InventoryItemManager.instance.GetItem(74L));
            Assert.Contains("Item RemoveItem 30001", log);
            Assert.Contains("Equip Upgrade 21 True -1", log);
            // A Goods Grade event for the piece is expected alongside the upgrade event.
            Assert.Contains("Goods Grade 21", log);
        }
    }

    [Fact]
    public void SmeltingEquipmentUsesStonesAndGoldAndKeepsBeforeAndAfter()
    {
        // Gold falls from 5000 to 4200 and the stones from 12 to 9, which fits the expected
        // costGold of 800 and meterialItemCount of 3. The enchant goes from 5 to 6 and is kept as
        // before and after.
        using (GameWorld world = World())
        {
            InventoryEquipmentData sword = Equipment(21, Sword, -1, 5);
            Item(75, Stone, 12);
            Gold(5000);
            List<string> log = Answer(world, "SMELT_EQUIPMENT", "{'ERROR':0,'metal_info':" + It(75, Stone, 9) + ",'lord_info':{'gold':4200}," +
                "'equipment':{'equip_idx':21,'equip_code':'" + Sword + "','enchant_cnt':6}}", () => Net.SendSmeltEquipment(21));

            EquipmentSmeltResult result = ItemTransfromResultContainer.instance.equipmentSmeltResult;
            Assert.Equal(800, result.costGold);
            Assert.Equal(3, result.meterialItemCount);
            Assert.Equal(5, result.pastEnchantCount);
            Assert.Equal(6, result.currentEnchantCount);
            Assert.Equal(9, Count(Stone));
            Assert.Contains("Equip Smelt 21 True -1", log);
        }
    }

    [Fact]
    public void MixingRefiningStonesTurnsThemIntoBetterOnes()
    {
        // The mix converts 600201 stones into 2 of 600202. The reply lists the used-up stack
        // (count 0) before the new one. The test expects the log in this exact order: removal,
        // update, mix event, then the Lord Gold event from lord_info.
        using (GameWorld world = World())
        {
            Item(75, Stone, 10);
            List<string> log = Answer(world, "METAL_PROCCESS", "{'ERROR':0,'metal_info':[" + It(75, Stone, 0) + "," + It(76, "600202", 2) + "],'lord_info':{'gold':100}}",
                () => Net.SendSmeltMaterialCompose(0x600201, SmeltMaterialComposeType.SmeltMaterialMix, 2));

            Sent(world, "METAL_PROCCESS", "'is_decomposition':false,'metal_code':'600201','count':2");
            Assert.Equal(2, Count("600202"));
            Assert.Equal(new List<string> { "Item RemoveItem " + Stone, "Item UpdateItem 600202", "Equip SmeltMaterialMix -1 True -1", "Lord Gold" }, log);
        }
    }

    [Fact]
    public void ChangingOptionsCountsTheWholeStackOfStonesUsedUp()
    {
        // The option stone stack of 5 comes back at 0 and is removed, which fits the expected
        // costStone of 5 − 0 = 5. The earlier options A,B are kept in pastOptions while the piece
        // takes A,C.
        using (GameWorld world = World())
        {
            InventoryEquipmentData sword = InventoryEquipmentManager.instance.UpdateItem(new EquipmentInfo { equip_idx = 21, equip_code = Sword, options = new List<string> { "A", "B" } });
            Item(77, OptionStone, 5);
            List<string> log = Answer(world, "EQUIPMENT_OPTION_CHANGE", "{'ERROR':0,'equipment':{'equip_idx':21,'equip_code':'" + Sword + "','options':['A','C']},'used_item':" + It(77, OptionStone, 0) + "}",
                () => Net.SendOptionChangeEquipment(21, new[] { 1, -1 }));

            // Of the two entries {1, -1}, position 0 holds the only entry that isn't -1, and [0]
            // is the expected lock_list.
            Sent(world, "EQUIPMENT_OPTION_CHANGE", "'lock_list':[0]");
            EquipmentOptionChangeResult result = ItemTransfromResultContainer.instance.equipmentOptionChangeResult;
            Assert.Equal(5, result.costStone);
            Assert.Equal(new List<string> { "A", "B" }, result.pastOptions);
            Assert.Equal(new List<string> { "A", "C" }, sword.options);
            Assert.Null(InventoryItemManager.instance.GetItem(77L));
            Assert.Contains("Equip OptionChange 21 True -1", log);
        }
    }

    [Fact]
    public void DisassemblingRemovesThePiecesAndGivesItemsAndAlchemyEquipment()
    {
        // Both pieces are removed. The items map adds 3 of 600101, and the alchemy block adds
        // piece 31 and records 1 for grade 2. The DisAssembly event is expected to be the last
        // logged line, after the Goods Alchemy event for 31.
        using (GameWorld world = World())
        {
            Equipment(21, Sword);
            Equipment(22, Armor);
            List<string> log = Answer(world, "EQUIPMENT_DISASSEMBLE", "{'ERROR':0,'disassembles':[{'equip_idx':21},{'equip_idx':22}],'items':{'600101':" + It(78, "600101", 3) + "}," +
                "'alchemy':{'set_equipment_index':2,'set_equipments_count':{'grade':2,'current_count':1,'max_count':5},'equipments':[{'equip_idx':31,'equip_code':'" + SetSword + "'}]}}",
                () => Net.SendDisAssemblyEquipment(new List<long> { 21, 22 }));

            Assert.Null(Held(21));
            Assert.Null(Held(22));
            Assert.NotNull(Held(31));
            Assert.Equal(3, Count("600101"));
            Assert.Equal(1, Lord.GetAlcemySetCount(2));
            Assert.Contains("Goods Alchemy 31", log);
            Assert.Equal("Equip DisAssembly -1 True -1", log[log.Count - 1]);
        }
    }

    [Fact]
    public void DivertingReplacesThePieceWithANewOne()
    {
        // The worn sword 21 is replaced by a new piece 31 built from Armor's code, 0x520101. The
        // hero is left bare and item 79 goes from 2 to 1. The event carries the new id 31 with -1
        // as the hero.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            Equipment(21, Sword, 11);
            Wear();
            Item(79, "250001", 2);
            List<string> log = Answer(world, "EQUIPMENT_DIVERT", "{'ERROR':0,'equip_divert':{'equip_idx':31,'equip_code':'" + Armor + "'},'item_used':" + It(79, "250001", 1) + "}",
                () => Net.SendEquipmentDivert(21, 0x520101, "250001"));

            // The target code is sent as hex text, while the item code is sent as given.
            Sent(world, "EQUIPMENT_DIVERT", "'divert_equip_code':'520101','use_item_code':'250001'");
            Assert.Null(Held(21));
            Assert.Empty(hero.equipments);
            Assert.Equal(0x520101, Held(31).dataId);
            Assert.Equal(1, Count("250001"));
            Assert.Contains("Equip Divert 31 True -1", log);
        }
    }

    [Fact]
    public void TranscendingWithEquipmentUsesThePieceUp()
    {
        // The reply's material_type 0 marks a piece as the material. The result keeps
        // beforeEnchant_cnt 10 and the material's own enchant 5. Piece 22 is removed, and the
        // target goes to 12.
        using (GameWorld world = World())
        {
            InventoryEquipmentData sword = Equipment(21, Sword, -1, 10);
            Equipment(22, Sword, -1, 5);
            List<string> log = Answer(world, "TRANSCEND_EQUIPMENT", "{'ERROR':0,'left_gold':100,'left_cash_gold':0,'beforeEnchant_cnt':10,'material_type':0,'equipment':{'equip_idx':21,'equip_code':'" + Sword + "','enchant_cnt':12}}",
                () => Net.SendTranscendEquipmentByEquipment(21, 22));

            Sent(world, "TRANSCEND_EQUIPMENT", "'stuff_idx':22");
            EquipmentTranscendResult result = ItemTransfromResultContainer.instance.equipmentTranscendResult;
            Assert.Equal(12, sword.enchantCount);
            Assert.Equal(10, result.beforeEnchantCount);
            Assert.Equal(5, result.materialEnchantCount);
            Assert.Null(Held(22));
            Assert.Contains("Goods Transcend 21", log);
            Assert.Contains("Equip CompleteTranscend 21 True -1", log);
        }
    }

    [Fact]
    public void TranscendingWithAnItemUsesTheItem()
    {
        // material_type 1 marks an item as the material. The hex code passed in, 0x250001, is kept
        // as materialItemId, and item 79 at count 0 is removed.
        using (GameWorld world = World())
        {
            Equipment(21, Sword, -1, 10);
            Item(79, "250001", 1);
            Answer(world, "TRANSCEND_EQUIPMENT", "{'ERROR':0,'left_gold':100,'left_cash_gold':0,'beforeEnchant_cnt':10,'material_type':1,'equipment':{'equip_idx':21,'equip_code':'" + Sword + "','enchant_cnt':11}," +
                "'item_used':" + It(79, "250001", 0) + "}", () => Net.SendTranscendEquipmentByItem(21, 0x250001));

            Sent(world, "TRANSCEND_EQUIPMENT", "'item_code':'250001'");
            Assert.Equal(0x250001, ItemTransfromResultContainer.instance.equipmentTranscendResult.materialItemId);
            Assert.Null(InventoryItemManager.instance.GetItem(79L));
        }
    }

    [Fact]
    public void LockingEquipmentKeepsItFromDisassembly()
    {
        // A bare ERROR 0 reply is expected to set the lock on the piece and log one
        // DisAssemblyLock event.
        using (GameWorld world = World())
        {
            InventoryEquipmentData sword = Equipment(21, Sword);
            List<string> log = Answer(world, "EQUIPMENT_LOCK", "{'ERROR':0}", () => Net.SendSetEquipmentDisassemblyLock(21, true));

            Sent(world, "EQUIPMENT_LOCK", "'equip_idx':21,'is_lock':true");
            Assert.True(sword.IsDisAssemblyLock());
            Assert.Equal(new List<string> { "Equip DisAssemblyLock 21 True -1" }, log);
        }
    }

    // ---- Runes ----

    [Theory]
    [InlineData("{'rune_idx':42,'crs_idx':-1},{'rune_idx':41,'crs_idx':11}")]
    [InlineData("{'rune_idx':41,'crs_idx':11},{'rune_idx':42,'crs_idx':-1}")]
    public void MountingARuneReplacesTheOneInItsSlot(string runes)
    {
        // The two data rows list the same runes in both orders. Either way, rune 41 is expected to
        // be the hero's only rune and the freed rune 42 to end with creatureInstanceID -1.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventoryRuneData old = Rune(42, RuneA3, 11), rune = Rune(41, RuneA);
            Wear();
            List<string> log = Answer(world, "RUNE_MOUNT", "{'ERROR':0,'runes':[" + runes + "]}", () => Net.SendSetRune(11, 41));

            Sent(world, "RUNE_MOUNT", "'rune_idx':41,'crs_idx':11");
            Assert.Equal(new List<InventoryRuneData> { rune }, hero.runes);
            Assert.Equal(-1, old.creatureInstanceID);
            Assert.Contains("Rune SetRune 41 True 11", log);
        }
    }

    [Fact]
    public void TakingARuneOffFreesIt()
    {
        // The slot list passed to the send is expected to go out as slot_list. A crs_idx of -1 in
        // the reply leaves the hero without runes and logs one multi-rune event.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventoryRuneData rune = Rune(41, RuneA, 11);
            Wear();
            List<string> log = Answer(world, "RUNE_UNDRESS", "{'ERROR':0,'runes':[{'rune_idx':41,'crs_idx':-1}]}", () => Net.SendTakeOffRune(11, new List<int> { 1 }, ""));

            Sent(world, "RUNE_UNDRESS", "'slot_list':[1]");
            Assert.Empty(hero.runes);
            Assert.Contains("Runes SetRunes 41 11", log);
        }
    }

    [Fact]
    public void ExchangingRunesSwapsThemBetweenTwoHeroes()
    {
        // As with equipment, the swap is expected to log one event listing runes 41,42 and heroes
        // 11,12.
        using (GameWorld world = World())
        {
            InventoryCreatureData first = Hero(11), second = Hero(12);
            InventoryRuneData a = Rune(41, RuneA, 11), b = Rune(42, RuneA3, 12);
            Wear();
            List<string> log = Answer(world, "RUNE_SWAP", "{'ERROR':0,'runes':[{'rune_idx':41,'crs_idx':12},{'rune_idx':42,'crs_idx':11}]}",
                () => Net.SendExchangeRune(11, 12, new List<int> { 1 }, ""));

            Assert.Equal(new List<InventoryRuneData> { b }, first.runes);
            Assert.Equal(new List<InventoryRuneData> { a }, second.runes);
            Assert.Contains("Runes SetRunes 41,42 11,12", log);
        }
    }

    [Fact]
    public void EnchantingARuneRaisesItsEnchant()
    {
        // Gold goes from 1000 to the reply's 600. The result keeps enchant 2 as past and 3 as
        // current, and a Goods Grade event for the rune is expected.
        using (GameWorld world = World())
        {
            Hero(11);
            InventoryRuneData rune = Rune(41, RuneA, 11, 2);
            Wear();
            Gold(1000);
            List<string> log = Answer(world, "RUNE_ENCHANT", "{'ERROR':0,'lord_info':{'gold':600,'cash_gold':0},'is_success':true,'update_rune':{'rune_idx':41,'crs_idx':11,'rune_code':'" + RuneA + "','enchant_cnt':3}}",
                () => Net.SendGradeUpRune(41, false));

            RuneGradeUPResult result = ItemTransfromResultContainer.instance.RuneGradeUPResult;
            Assert.Equal(2, result.pastEnchantCount);
            Assert.Equal(3, result.currentEnchantCount);
            Assert.Equal(600, Lord.gold);
            Assert.Contains("Rune Upgrade 41 True 11", log);
            Assert.Contains("Goods Grade 41", log);
        }
    }

    /// <summary>
    /// With is_success false the reply still carries enchant 3, but the rune is expected to keep 2
    /// and the result to be ResultType.Fail.
    /// </summary>
    [Fact]
    public void AFailedRuneEnchantKeepsTheRune()
    {
        using (GameWorld world = World())
        {
            InventoryRuneData rune = Rune(41, RuneA, -1, 2);
            List<string> log = Answer(world, "RUNE_ENCHANT", "{'ERROR':0,'lord_info':{'gold':600},'is_success':false,'update_rune':{'rune_idx':41,'rune_code':'" + RuneA + "','enchant_cnt':3}}",
                () => Net.SendGradeUpRune(41, false));

            Assert.Equal(2, rune.enchantCount);
            Assert.Equal(ResultType.Fail, ItemTransfromResultContainer.instance.RuneGradeUPResult.resultType);
            Assert.Contains("Rune Upgrade 41 False -1", log);
        }
    }

    /// <summary>
    /// Here is_success is false, but the test expects the reply's enchant 6 to be applied and the
    /// result to be ResultType.Good. The requested 6 is sent as set_enchant_cnt.
    /// </summary>
    [Fact]
    public void AnAutoRuneEnchantAlwaysSucceeds()
    {
        using (GameWorld world = World())
        {
            InventoryRuneData rune = Rune(41, RuneA, -1, 2);
            Answer(world, "RUNE_AUTO_ENCHANT", "{'ERROR':0,'lord_info':{'gold':600},'is_success':false,'update_rune':{'rune_idx':41,'rune_code':'" + RuneA + "','enchant_cnt':6}}",
                () => Net.SendDecideGradeUpRune(41, 6));

            Sent(world, "RUNE_AUTO_ENCHANT", "'set_enchant_cnt':6");
            Assert.Equal(6, rune.enchantCount);
            Assert.Equal(ResultType.Good, ItemTransfromResultContainer.instance.RuneGradeUPResult.resultType);
        }
    }

    [Fact]
    public void LockingARuneKeepsItFromDisassembly()
    {
        using (GameWorld world = World())
        {
            InventoryRuneData rune = Rune(41, RuneA);
            List<string> log = Answer(world, "RUNE_LOCK", "{'ERROR':0}", () => Net.SendSetRuneDisassemblyLock(41, true));

            Sent(world, "RUNE_LOCK", "'rune_idx':41,'is_lock':true");
            Assert.True(rune.IsDisAssemblyLock());
            Assert.Equal(new List<string> { "Rune DisAssemblyLock 41 True -1" }, log);
        }
    }

    // ---- Costume, soul gear ----

    [Fact]
    public void SettingACostumeDressesTheHero()
    {
        // set_costume naming hero 11 is expected to make this costume instance the hero's costume
        // and log one event.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventoryCostumeData costume = InventoryCostumeManager.instance.UpdateItem(new CostumeInfo { costume_idx = 61, costume_code = "400002" });
            List<string> log = Answer(world, "SET_COSTUME", "{'ERROR':0,'set_costume':{'costume_idx':61,'crs_idx':11,'costume_code':'400002'}}", () => Net.SendSetCostume(11, 61));

            Assert.Same(costume, hero.costume);
            Assert.Equal(new List<string> { "Costume PutCostumeOnServer 61 11" }, log);
        }
    }

    [Fact]
    public void TakingACostumeOffUndressesTheHero()
    {
        // unset_costume with crs_idx -1 is expected to undress hero 11, leave the costume
        // unassigned and still log hero 11 in the event.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventoryCostumeManager.instance.UpdateItem(new CostumeInfo { costume_idx = 61, crs_idx = 11, costume_code = "400002" });
            Wear();
            List<string> log = Answer(world, "SET_COSTUME", "{'ERROR':0,'unset_costume':{'costume_idx':61,'crs_idx':-1,'costume_code':'400002'}}", () => Net.SendSetCostume(11, -1));

            Assert.Null(hero.costume);
            Assert.Equal(-1, InventoryCostumeManager.instance.GetItem(61L).creatureInstanceID);
            Assert.Equal(new List<string> { "Costume PutCostumeOffServer 61 11" }, log);
        }
    }

    [Fact]
    public void ACostumeForTheLordDressesTheLord()
    {
        // crs_idx 0 in the reply is expected to dress the lord: the lord data's costumeData
        // becomes this costume's data.
        using (GameWorld world = World())
        {
            InventoryCostumeData costume = InventoryCostumeManager.instance.UpdateItem(new CostumeInfo { costume_idx = 62, costume_code = "400001" });
            List<string> log = Answer(world, "SET_COSTUME", "{'ERROR':0,'set_costume':{'costume_idx':62,'crs_idx':0,'costume_code':'400001'}}", () => Net.SendSetCostume(0, 62));

            Assert.Same(costume.data, LordUserManager.instance.lordData.costumeData);
            Assert.Equal(new List<string> { "Costume PutCostumeOnServer 62 0" }, log);
        }
    }

    [Fact]
    public void MakingASoulGearGivesItToTheHeroOfItsKind()
    {
        // The made gear's reply has no crs_idx, yet the gear is expected in hero 11's
        // retentionSoulGears. Item 80 at count 0 is removed.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            Item(80, "250001", 1);
            List<string> log = Answer(world, "SOULGEAR_MAKE", "{'ERROR':0,'soulgear':{'sg_idx':81,'sg_code':'" + Gear + "'},'item_list':[" + It(80, "250001", 0) + "]}",
                () => Net.SendSoulGearMake(0x910011, 80));

            // The gear code is sent as hex text next to the item idx.
            Sent(world, "SOULGEAR_MAKE", "'item_idx':80,'sg_code':'910011'");
            InventorySoulGearData gear = InventorySoulGearManager.instance.GetItem(81L);
            Assert.Contains(gear, hero.retentionSoulGears);
            Assert.Null(InventoryItemManager.instance.GetItem(80L));
            Assert.Contains("SoulGear SummonSoulGear 81", log);
        }
    }

    [Fact]
    public void SettingASoulGearPutsItOnTheHero()
    {
        // A soulgears entry with crs_idx 11 is expected to make this gear the hero's only active
        // gear.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventorySoulGearData gear = InventorySoulGearManager.instance.UpdateItem(new SoulGearInfo { sg_idx = 81, sg_code = Gear });
            List<string> log = Answer(world, "SOULGEAR_SET", "{'ERROR':0,'soulgears':[{'sg_idx':81,'crs_idx':11,'sg_code':'" + Gear + "'}]}", () => Net.SendSetSoulGear(11, 81));

            Assert.Equal(new List<InventorySoulGearData> { gear }, hero.activeSoulGears);
            Assert.Equal(new List<string> { "SoulGear PutSoulGearOnServer 81" }, log);
        }
    }

    [Fact]
    public void TakingASoulGearOffFindsTheHeroThatWoreIt()
    {
        // The send names no hero, and the reply gives crs_idx -1. The gear still leaves hero 11's
        // active list, the hero it was worn by before Wear.
        using (GameWorld world = World())
        {
            InventoryCreatureData hero = Hero(11);
            InventorySoulGearManager.instance.UpdateItem(new SoulGearInfo { sg_idx = 81, crs_idx = 11, sg_code = Gear });
            Wear();
            List<string> log = Answer(world, "SOULGEAR_SET", "{'ERROR':0,'soulgears':[{'sg_idx':81,'crs_idx':-1,'sg_code':'" + Gear + "'}]}", () => Net.SendSetSoulGear(-1, 81));

            Assert.Empty(hero.activeSoulGears);
            Assert.Equal(new List<string> { "SoulGear PutSoulGearOffServer 81" }, log);
        }
    }

    [Fact]
    public void EnchantingASoulGearRaisesItsEnchant()
    {
        // is_win true is expected to apply the reply's enchant 1 and gold 10. Item 80 drops from 3
        // to 2.
        using (GameWorld world = World())
        {
            InventorySoulGearData gear = InventorySoulGearManager.instance.UpdateItem(new SoulGearInfo { sg_idx = 81, sg_code = Gear });
            Item(80, "250001", 3);
            List<string> log = Answer(world, "SOULGEAR_ENCHANT", "{'ERROR':0,'lord_info':{'gold':10},'is_win':true,'soulgear':{'sg_idx':81,'sg_code':'" + Gear + "','enchant_cnt':1}," +
                "'item_list':[" + It(80, "250001", 2) + "]}", () => Net.SendSoulGearEnchant(81, 80));

            Assert.Equal(1, gear.enchantCount);
            Assert.Equal(2, Count("250001"));
            Assert.Equal(10, Lord.gold);
            Assert.Contains("SoulGear SuccessGradeUp 81", log);
        }
    }

    [Fact]
    public void AFailedSoulGearEnchantKeepsTheGear()
    {
        // is_win false with an empty item_list is expected to keep enchant 0 even though the reply
        // carries 1. The event id is -1.
        using (GameWorld world = World())
        {
            InventorySoulGearData gear = InventorySoulGearManager.instance.UpdateItem(new SoulGearInfo { sg_idx = 81, sg_code = Gear });
            List<string> log = Answer(world, "SOULGEAR_ENCHANT", "{'ERROR':0,'is_win':false,'soulgear':{'sg_idx':81,'sg_code':'" + Gear + "','enchant_cnt':1},'item_list':[]}",
                () => Net.SendSoulGearEnchant(81, 80));

            Assert.Equal(0, gear.enchantCount);
            Assert.Contains("SoulGear FailGradeUp -1", log);
        }
    }
}
