using System.Collections.Generic;

/// <summary>
/// Expeditions under way (one per slot, by ex_idx), the reward of the last one finished, and the
/// player's mercenary: the hero lent to friends (mercenaryID) with the equipment deck the server
/// keeps for it.
/// </summary>
public class ExpeditionManager
{
    public static ExpeditionManager instance = new ExpeditionManager();

    /// <summary>
    /// Expeditions under way, in slot order.
    /// </summary>
    public List<ExpeditionInfo> expeditions = new List<ExpeditionInfo>();

    public ExpeditionServerReward expeditionServerReward = new ExpeditionServerReward();

    /// <summary>
    /// crs_idx of the hero lent as mercenary; invalid when none is.
    /// </summary>
    public long mercenaryID = -1;

    /// <summary>
    /// The mercenary's equipment deck as the server keeps it.
    /// </summary>
    public List<HiredSoldierEquip> savedEquipmentDatas = new List<HiredSoldierEquip>();

    /// <summary>
    /// The mercenary hero in the inventory (UpdateMercenary); null when none is lent or the hero
    /// is not held.
    /// </summary>
    public InventoryCreatureData mercenaryCreature;

    /// <summary>
    /// The mercenary's deck pieces that belong to it (crs_idx), by equipment (UpdateMercenary).
    /// </summary>
    public List<HiredSoldierEquip> mercenaryEquipments = new List<HiredSoldierEquip>();

    /// <summary>
    /// The expedition ship's level: 1, and one more for each world map region whose dungeons
    /// (hidden ones left out) are all cleared, as each cleared region opens to expeditions.
    /// </summary>
    public int expeditionLevel
    {
        get
        {
            int level = 1;
            foreach (RegionData region in DungeonManager.instance.GetRegionAsRegionGroup(RegionType.Normal, false))
            {
                if (IsRegionCleared(region.regionId))
                    level++;
            }
            return level;
        }
    }

    /// <summary>
    /// Takes the server's record of an expedition: the one under way with the same ex_idx is
    /// updated, or it is added in its slot's place. Returns the expedition kept.
    /// </summary>
    public ExpeditionInfo UpdateExpedition(ExpeditionGroupInfo info)
    {
        if (info == null)
            return null;

        ExpeditionInfo expedition = GetExpedition(info.ex_idx);
        if (expedition != null)
        {
            expedition.Update(info);
        }
        else
        {
            // A slot holds one expedition: a new one replaces whatever the slot had.
            expeditions.RemoveAll(element => element.slot == info.ex_slot);
            expedition = new ExpeditionInfo(info);
            expeditions.Add(expedition);
        }

        expeditions.Sort((a, b) => a.slot.CompareTo(b.slot));
        return expedition;
    }

    /// <summary>
    /// The expedition under way with that ex_idx; null when none is.
    /// </summary>
    public ExpeditionInfo GetExpedition(long exIdx)
    {
        return expeditions.Find(element => element.instanceId == exIdx);
    }

    public void RemoveExpedition(long exIdx)
    {
        expeditions.RemoveAll(element => element.instanceId == exIdx);
    }

    /// <summary>
    /// Takes mercenaryID and savedEquipmentDatas as they are now: finds the hero in the inventory
    /// and the deck pieces that belong to it.
    /// </summary>
    public void UpdateMercenary()
    {
        mercenaryEquipments.Clear();

        if (Global.IsInvalidValue(mercenaryID) || mercenaryID == 0)
        {
            mercenaryCreature = null;
            return;
        }

        mercenaryCreature = InventoryCreatureManager.instance.GetItem(mercenaryID);

        if (savedEquipmentDatas == null)
            savedEquipmentDatas = new List<HiredSoldierEquip>();

        foreach (HiredSoldierEquip equip in savedEquipmentDatas)
        {
            if (equip != null && equip.crs_idx == mercenaryID && Global.IsValidValue(equip.equip_idx))
                mercenaryEquipments.Add(equip);
        }
    }

    private static bool IsRegionCleared(int regionId)
    {
        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, false, true);
        if (routes == null)
            return false;

        foreach (RouteData route in routes)
        {
            if (DungeonManager.instance.isClearDungeon(route.dgId) == false)
                return false;
        }
        return true;
    }
}
