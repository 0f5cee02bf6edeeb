/// <summary>
/// The soul gears: the player's own, or while visiting the visited lord's (InventoryManagerBase;
/// LordUserManager.ClearVisitCache empties the visit store, as no visit clears it otherwise).
/// </summary>
public class InventorySoulGearManager : InventoryManagerBase<InventorySoulGearData>
{
    public static InventorySoulGearManager instance = new InventorySoulGearManager();

    public InventorySoulGearData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    /// <summary>
    /// Takes the server's values: the held gear is updated in place (who wears it included), or a
    /// new one added.
    /// </summary>
    public InventorySoulGearData UpdateItem(SoulGearInfo info)
    {
        if (info == null)
            return null;

        InventorySoulGearData soulGear = GetItem(info.sg_idx);
        if (soulGear == null)
        {
            soulGear = new InventorySoulGearData(info, true);
            AddItem(soulGear);
        }
        else
        {
            soulGear.UpdateData(info);
        }
        return soulGear;
    }
}
