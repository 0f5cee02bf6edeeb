using System.Collections.Generic;

/// <summary>
/// Result of an equipment enchant, kept for the result screen (ItemTransfromResultContainer).
/// SetPostBaseEquipment records the piece before the enchant, SetCurrentBaseEquipment after it;
/// materials are recorded while they are still in the inventory. The first call after a finished
/// result starts a new one, so an enchant without material has no materials listed.
/// </summary>
public class EquipmentGradeUPResult
{
    public ResultType resultType;
    public int costGold;

    public InventoryEquipmentData baseEquipment;
    public int pastDataId = -1;
    public int pastEnchantCount;
    public int currentDataId = -1;
    public int currentEnchantCount;

    public List<InventoryEquipmentData> materialEquipments = new List<InventoryEquipmentData>();

    private bool isFinished;

    public void AddMaterialEquipment(long instanceId)
    {
        StartIfFinished();
        InventoryEquipmentData material = InventoryEquipmentManager.instance.GetItem(instanceId);
        if (material != null)
            materialEquipments.Add(material);
    }

    public void SetPostBaseEquipment(InventoryEquipmentData equipment)
    {
        StartIfFinished();
        baseEquipment = equipment;
        if (equipment == null)
            return;

        pastDataId = equipment.dataId;
        pastEnchantCount = equipment.enchantCount;
    }

    public void SetCurrentBaseEquipment(InventoryEquipmentData equipment)
    {
        isFinished = true;
        baseEquipment = equipment;
        if (equipment == null)
            return;

        currentDataId = equipment.dataId;
        currentEnchantCount = equipment.enchantCount;
    }

    private void StartIfFinished()
    {
        if (isFinished == false)
            return;

        isFinished = false;
        materialEquipments.Clear();
    }
}
