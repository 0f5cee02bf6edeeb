using System.Collections.Generic;

/// <summary>
/// What the server gave for a dungeon run, gathered from the result reply for the result screen,
/// repeat play and sweeps (LordUserManager). ClearReward empties it before a run.
/// </summary>
public class DungeonServerReward
{
    /// <summary>
    /// A hero of the team after the run: its new experience and level, and the experience the
    /// result screen shows as gained.
    /// </summary>
    public class CreatureStatusReward
    {
        public long instanceId;
        public int grade;
        public int exp;
        public int level;
        public int rewardExp;
    }

    /// <summary>
    /// An item stack that grew: count is how many were gained, not the new total.
    /// </summary>
    public class ItemReward
    {
        public InventoryItemData item;
        public int count;
    }

    // Lord: gains of this run.
    public int lordLevelUp;
    public int battlePoint;
    public int supportPoint;
    public int lordExp;
    public int gold;
    public int jewelry;
    public int returnStamina;
    public int rewardEventCoin;

    public List<CreatureStatusReward> creatureStatusRewards = new List<CreatureStatusReward>();

    // First clear.
    public bool isFirstClear;
    public int firstClearGold;
    public int firstClearJewelry;
    public int firstClearManastone;
    public int firstClearLordExp;
    public int firstClearCoin;
    public RecruitType firstClearRecruitType;
    public CreatureInfo firstClearCreature;
    public EquipmentInfo firstClearEquipment;
    public RuneInfo firstClearRune;
    public MonsterInfo firstClearMonster;
    public ItemInfo firstClearItem;
    public GachaInfo firstClearGacha;
    public GachaSetInfo firstClearGachaSet;
    public CostumeInfo firstClearCostume;
    public EquipSelector firstClearEquipSelector;
    public GeneInfo firstClearGene;
    /// <summary>
    /// First clear rewards of a tower of god run, as the server lists them.
    /// </summary>
    public List<FirstRewardSimple> firstClearRewardList;

    // Drops.
    public List<InventoryMonsterData> newCreatures = new List<InventoryMonsterData>();
    public List<InventoryEquipmentData> newEquipments = new List<InventoryEquipmentData>();
    public List<InventoryRuneData> newRunes = new List<InventoryRuneData>();
    public List<ItemReward> newItems = new List<ItemReward>();
    public List<GeneInfo> genes = new List<GeneInfo>();
    public List<InventoryCreatureData> geneCreatures = new List<InventoryCreatureData>();

    /// <summary>
    /// The drops in the order the result screen shows them, made by AlignDungeonScoreGradeReward.
    /// </summary>
    public List<ScoreGradeReward> scoreGradeRewards = new List<ScoreGradeReward>();

    /// <summary>
    /// Coocoo box of a first clear, and the boxes of a sweep.
    /// </summary>
    public ScoreGradeReward coocooBoxReward;
    public List<ScoreGradeReward> coocooBoxRewardList = new List<ScoreGradeReward>();
    /// <summary>
    /// Every reward given on top of the dungeon's own (coocoo boxes), as SetRewardAddtionalData
    /// recorded them.
    /// </summary>
    public List<ScoreGradeReward> additionalRewards = new List<ScoreGradeReward>();

    public ScoreGradeType scoreType;
    public bool hasDailyReward;
    public bool isNeedShowCheckMailMessageBox;

    public void ClearReward()
    {
        ClearGains();
        scoreType = default(ScoreGradeType);
        hasDailyReward = false;
        isNeedShowCheckMailMessageBox = false;
    }

    /// <summary>
    /// The result reply failed, so the run gives nothing: every gain is dropped.
    /// </summary>
    public void ReadyInfoOnRewardFail()
    {
        ClearGains();
        isNeedShowCheckMailMessageBox = false;
    }

    public void DungeonLordReward(int lordLevelUp, int battlePoint, int supportPoint, int lordExp, int gold, int jewelry, int returnStamina)
    {
        this.lordLevelUp = lordLevelUp;
        this.battlePoint = battlePoint;
        this.supportPoint = supportPoint;
        this.lordExp = lordExp;
        this.gold = gold;
        this.jewelry = jewelry;
        this.returnStamina = returnStamina;
    }

    /// <summary>
    /// A hero already listed is updated, so a repeated entry does not show twice.
    /// </summary>
    public void RewardCreatureStatus(long instanceId, int grade, int exp, int level, int rewardExp)
    {
        CreatureStatusReward status = creatureStatusRewards.Find(s => s.instanceId == instanceId);
        if (status == null)
        {
            status = new CreatureStatusReward();
            status.instanceId = instanceId;
            creatureStatusRewards.Add(status);
        }

        status.grade = grade;
        status.exp = exp;
        status.level = level;
        status.rewardExp = rewardExp;
    }

    public void RewardFirstClear(bool isFirstClear, int gold, int jewelry, int manastone, int lordExp, int coin, RecruitType recruitType,
                                 CreatureInfo creature, EquipmentInfo equipment, RuneInfo rune, MonsterInfo monster, ItemInfo item,
                                 GachaInfo gacha, GachaSetInfo gachaSet, CostumeInfo costume, EquipSelector equipSelector, GeneInfo gene)
    {
        this.isFirstClear = isFirstClear;
        firstClearGold = gold;
        firstClearJewelry = jewelry;
        firstClearManastone = manastone;
        firstClearLordExp = lordExp;
        firstClearCoin = coin;
        firstClearRecruitType = recruitType;
        firstClearCreature = creature;
        firstClearEquipment = equipment;
        firstClearRune = rune;
        firstClearMonster = monster;
        firstClearItem = item;
        firstClearGacha = gacha;
        firstClearGachaSet = gachaSet;
        firstClearCostume = costume;
        firstClearEquipSelector = equipSelector;
        firstClearGene = gene;
    }

    public void RewardNewCreature(InventoryMonsterData monster)
    {
        if (monster != null)
            newCreatures.Add(monster);
    }

    public void RewardNewEquipment(InventoryEquipmentData equipment)
    {
        if (equipment != null)
            newEquipments.Add(equipment);
    }

    public void RewardNewRune(InventoryRuneData rune)
    {
        if (rune != null)
            newRunes.Add(rune);
    }

    /// <summary>
    /// count is the number gained; a stack that did not grow is not listed.
    /// </summary>
    public void RewardNewItem(InventoryItemData item, int count)
    {
        if (item == null || count <= 0)
            return;

        ItemReward reward = new ItemReward();
        reward.item = item;
        reward.count = count;
        newItems.Add(reward);
    }

    public void RewardGene(GeneInfo gene)
    {
        if (gene != null)
            genes.Add(gene);
    }

    public void RewardGeneCreature(InventoryCreatureData creature)
    {
        if (creature != null)
            geneCreatures.Add(creature);
    }

    /// <summary>
    /// Lines the drops up for the result screen: heroes made from genes (a Gene reward with the
    /// hero's code and level), monsters, equipment, runes, items, then genes. Codes are the hex
    /// table codes.
    /// </summary>
    public void AlignDungeonScoreGradeReward()
    {
        scoreGradeRewards.Clear();

        foreach (InventoryCreatureData creature in geneCreatures)
            AddScoreGradeReward(ServerResourceType.Gene, creature.dataId.ToString("X"), 1, creature.level);
        foreach (InventoryMonsterData monster in newCreatures)
            AddScoreGradeReward(ServerResourceType.Monster, monster.dataId.ToString("X"), 1, monster.level);
        foreach (InventoryEquipmentData equipment in newEquipments)
            AddScoreGradeReward(ServerResourceType.Equipment, equipment.dataId.ToString("X"), 1, equipment.enchantCount);
        foreach (InventoryRuneData rune in newRunes)
            AddScoreGradeReward(ServerResourceType.Rune, rune.dataId.ToString("X"), 1, rune.enchantCount);
        foreach (ItemReward item in newItems)
            AddScoreGradeReward(ServerResourceType.Item, item.item.dataId.ToString("X"), item.count, 0);
        foreach (GeneInfo gene in genes)
            AddScoreGradeReward(ServerResourceType.Gene, gene.gene_code, 1, 0);
    }

    /// <summary>
    /// Records a reward given on top of the dungeon's own (a coocoo box), so the result screen
    /// lists it with the rest.
    /// </summary>
    public void SetRewardAddtionalData(ScoreGradeReward reward)
    {
        if (reward != null)
            additionalRewards.Add(reward);
    }

    private void AddScoreGradeReward(ServerResourceType type, string code, int count, int level)
    {
        RewardObject reward = new RewardObject();
        reward.reward_type = type;
        reward.code = code;
        reward.count = count;
        reward.level = level;
        scoreGradeRewards.Add(new ScoreGradeReward(reward));
    }

    private void ClearGains()
    {
        lordLevelUp = 0;
        battlePoint = 0;
        supportPoint = 0;
        lordExp = 0;
        gold = 0;
        jewelry = 0;
        returnStamina = 0;
        rewardEventCoin = 0;
        creatureStatusRewards.Clear();

        RewardFirstClear(false, 0, 0, 0, 0, 0, default(RecruitType), null, null, null, null, null, null, null, null, null, null);
        firstClearRewardList = null;

        newCreatures.Clear();
        newEquipments.Clear();
        newRunes.Clear();
        newItems.Clear();
        genes.Clear();
        geneCreatures.Clear();
        scoreGradeRewards.Clear();

        coocooBoxReward = null;
        coocooBoxRewardList.Clear();
        additionalRewards.Clear();
    }
}
