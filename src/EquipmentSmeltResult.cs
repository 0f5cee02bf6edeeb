/// <summary>
/// Result of refining (smelting) equipment, kept for the result screen
/// (ItemTransfromResultContainer): the piece before and after, the gold paid and the material item
/// used up (meterialItemDataID, meterialItemCount).
/// </summary>
public class EquipmentSmeltResult
{
    public ResultType resultType;
    public int costGold;
    public int meterialItemDataID = -1;
    public int meterialItemCount;

    public InventoryEquipmentData baseEquipment;
    public int pastDataId = -1;
    public int pastEnchantCount;
    /// <summary>
    /// Read from the piece itself: the smelt handler names it as the current one before the
    /// server's values are applied to it in place.
    /// </summary>
    public int currentDataId { get { return baseEquipment != null ? baseEquipment.dataId : -1; } }
    public int currentEnchantCount { get { return baseEquipment != null ? baseEquipment.enchantCount : 0; } }

    public void SetPostBaseEquipment(InventoryEquipmentData equipment)
    {
        baseEquipment = equipment;
        if (equipment == null)
            return;

        pastDataId = equipment.dataId;
        pastEnchantCount = equipment.enchantCount;
    }

    public void SetCurrentBaseEquipment(InventoryEquipmentData equipment)
    {
        baseEquipment = equipment;
    }
}
