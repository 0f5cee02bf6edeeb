/// <summary>
/// The equipment: the player's own, or while visiting the visited lord's
/// (InventoryWearableManagerBase). GetItem takes a list index (int) or an instance id (long).
/// </summary>
public class InventoryEquipmentManager : InventoryWearableManagerBase<InventoryEquipmentData, EquipmentInfo>
{
    public static InventoryEquipmentManager instance = new InventoryEquipmentManager();

    public InventoryEquipmentManager()
        : base(info => info.equip_idx, info => new InventoryEquipmentData(info), (creature, instanceId) => creature.UnSetEquipment(instanceId))
    {
    }

    /// <summary>
    /// Marks the piece new until the equipment menu has shown it; the menu shows the notice.
    /// </summary>
    public void SaveNewEquipmentOptain(long instanceId)
    {
        SaveNewOptain(instanceId);
    }
}
