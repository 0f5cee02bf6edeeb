/// <summary>
/// Reward of a finished expedition (ExpeditionManager.expeditionServerReward). ProcessReward
/// applies the reply to the player's data and keeps what was gained for the reward screen.
/// </summary>
public class ExpeditionServerReward
{
    public ExpeditionInfo expedition;
    public int slot;

    public int rewardJewelry;
    public int rewardGold;
    public int rewardLordExp;
    public int rewardEventCoin;
    /// <summary>
    /// What changed in the lord's data; the lord info view is refreshed with it.
    /// </summary>
    public LordFlag lordFlag;

    /// <summary>
    /// The hero sent on the expedition, with level and experience before and after the reward.
    /// </summary>
    public long creatureInstanceId = -1;
    public int pastCreatureLevel;
    public int pastCreatureExp;
    public int currentCreatureLevel;
    public int currentCreatureExp;

    public GeneInfo rewardGene;
    public InventoryCreatureData rewardGeneCreature;
    public InventoryItemData rewardItem;
    public int rewardItemCount;

    /// <summary>
    /// Gains are read against the held values before they are replaced, so this must run before
    /// anything else applies the same reply. Null parts of the reply are skipped.
    /// </summary>
    public void ProcessReward(ExpeditionInfo expedition, int slot, int priceJewelry, LordInfo lordInfo, CreatureInfo creatureInfo,
                              int eventCoinCount, GeneInfo gene, CreatureInfo geneCreature, ItemInfo item)
    {
        this.expedition = expedition;
        this.slot = slot;
        rewardJewelry = priceJewelry;
        rewardEventCoin = eventCoinCount;
        rewardGold = 0;
        rewardLordExp = 0;

        if (lordInfo != null)
        {
            LordUser lordUser = LordUserManager.instance.lordUser;
            LordData lordData = LordUserManager.instance.lordData;
            if (lordInfo.gold >= 0)
                rewardGold = lordInfo.gold - lordUser.gold;
            if (lordInfo.experience >= 0 && lordInfo.lord_level == lordData.lordLevel)
                rewardLordExp = lordInfo.experience - lordData.exp;

            lordFlag = LordUserManager.instance.UpdateServerData(lordInfo);
        }

        creatureInstanceId = -1;
        if (creatureInfo != null)
        {
            creatureInstanceId = creatureInfo.crs_idx;
            InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(creatureInfo.crs_idx);
            pastCreatureLevel = creature != null ? creature.level : creatureInfo.crs_level;
            pastCreatureExp = creature != null ? creature.exp : creatureInfo.experience;

            InventoryCreatureManager.instance.UpdateItem(creatureInfo.crs_idx, creatureInfo);
            currentCreatureLevel = creatureInfo.crs_level;
            currentCreatureExp = creatureInfo.experience;
        }

        rewardGene = gene;
        if (gene != null)
            GeneDataManager.instance.UpdateGene(gene);

        rewardGeneCreature = null;
        if (geneCreature != null)
        {
            rewardGeneCreature = new InventoryCreatureData(geneCreature, LordType.System);
            InventoryCreatureManager.instance.AddItem(rewardGeneCreature);
        }

        rewardItem = null;
        rewardItemCount = 0;
        if (item != null)
        {
            // The reply carries the new total, so the gain is the total minus what is held now.
            InventoryItemData held = InventoryItemManager.instance.GetItem(item.item_idx);
            int heldCount = held != null ? held.count : 0;
            rewardItem = InventoryItemManager.instance.UpdateItem(item);
            rewardItemCount = item.item_count - heldCount;
        }
    }
}
