using System.Collections.Generic;

/// <summary>
/// The equipment: the player's own, or while visiting the visited lord's (InventoryManagerBase).
/// GetItem takes a list index (int) or an instance id (long).
/// </summary>
public class InventoryEquipmentManager : InventoryManagerBase<InventoryEquipmentData>
{
    public static InventoryEquipmentManager instance = new InventoryEquipmentManager();

    /// <summary>
    /// Equipment obtained since the equipment menu last opened, and the list it made then, whose
    /// pieces it marks as new.
    /// </summary>
    private List<long> newOptainSaved = new List<long>();
    public List<long> newOptainList = new List<long>();

    /// <summary>
    /// The pieces a hero wears.
    /// </summary>
    public List<InventoryEquipmentData> usedItems
    {
        get { return items.FindAll(item => item.isWeared()); }
    }

    public InventoryEquipmentData GetItem(int index)
    {
        return GetItemAtIndex(index);
    }

    public InventoryEquipmentData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    /// <summary>
    /// Takes the server's values: the held piece is updated in place, or a new one added.
    /// </summary>
    public InventoryEquipmentData UpdateItem(EquipmentInfo info)
    {
        if (info == null)
            return null;

        InventoryEquipmentData equipment = GetItem(info.equip_idx);
        if (equipment == null)
        {
            equipment = new InventoryEquipmentData(info);
            AddItem(equipment);
        }
        else
        {
            equipment.UpdateData(info);
        }
        return equipment;
    }

    /// <summary>
    /// Takes the piece out, off the hero wearing it first; returns it, null when not held.
    /// </summary>
    public override InventoryEquipmentData RemoveItem(long instanceId)
    {
        InventoryEquipmentData equipment = GetItem(instanceId);
        if (equipment == null)
            return null;

        if (equipment.isWeared())
        {
            InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(equipment.creatureInstanceID);
            if (creature != null)
                creature.UnSetEquipment(equipment.instanceId);
        }

        newOptainSaved.Remove(instanceId);
        return base.RemoveItem(instanceId);
    }

    /// <summary>
    /// Marks the piece new until the equipment menu has shown it; the menu shows the notice.
    /// </summary>
    public void SaveNewEquipmentOptain(long instanceId)
    {
        if (newOptainSaved.Contains(instanceId) == false)
            newOptainSaved.Add(instanceId);

        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewEquipment, true);
    }

    /// <summary>
    /// Called as the equipment menu opens: the pieces obtained since it last opened become its new
    /// ones, and the next opening starts afresh.
    /// </summary>
    public void MakeNewOptainList()
    {
        newOptainList = new List<long>(newOptainSaved);
        newOptainSaved.Clear();
    }
}
