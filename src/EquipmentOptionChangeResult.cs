using System.Collections.Generic;

/// <summary>
/// Result of an option change, kept for the result screen (ItemTransfromResultContainer):
/// the options before the change (the piece itself shows the new ones once the inventory is
/// updated) and the option change stones used up.
/// </summary>
public class EquipmentOptionChangeResult
{
    public ResultType resultType;
    public int costStone;

    public InventoryEquipmentData baseEquipment;
    public List<string> pastOptions = new List<string>();

    public void SetPostBaseEquipment(InventoryEquipmentData equipment)
    {
        baseEquipment = equipment;
        pastOptions.Clear();
        if (equipment != null && equipment.options != null)
            pastOptions.AddRange(equipment.options);
    }
}
