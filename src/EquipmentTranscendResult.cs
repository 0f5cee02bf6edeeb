/// <summary>
/// Result of an equipment transcend, kept for the result screen (ItemTransfromResultContainer):
/// the piece (already updated) with its enchant count from before, and the material used, either
/// a piece of equipment (materialEquipment, materialEnchantCount) or an item (materialItemId).
/// </summary>
public class EquipmentTranscendResult
{
    public InventoryEquipmentData baseEquipment;
    public int beforeEnchantCount;

    public EquipTable materialEquipment;
    public int materialEnchantCount;
    public int materialItemId = -1;

    public void SetBaseEquipment(InventoryEquipmentData equipment, int beforeEnchantCount)
    {
        baseEquipment = equipment;
        this.beforeEnchantCount = beforeEnchantCount;
    }

    public void SetMaterial(EquipTable equipment, int enchantCount)
    {
        materialEquipment = equipment;
        materialEnchantCount = enchantCount;
        materialItemId = -1;
    }

    public void SetMaterial(int itemId)
    {
        materialEquipment = null;
        materialEnchantCount = 0;
        materialItemId = itemId;
    }
}
