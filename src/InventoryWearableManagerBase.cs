using System;
using System.Collections.Generic;

/// <summary>
/// A store of pieces heroes wear (equipment, runes; InventoryManagerBase): GetItem takes a list
/// index (int) or an instance id (long); UpdateItem takes the server's info (TInfo); RemoveItem
/// takes the piece off its hero first; the pieces obtained since the equipment menu last opened
/// are marked new until the menu has shown them.
/// </summary>
public abstract class InventoryWearableManagerBase<TData, TInfo> : InventoryManagerBase<TData>
    where TData : InventoryWearableDataBase<TInfo>
    where TInfo : class
{
    /// <summary>
    /// Pieces obtained since the equipment menu last opened, and the list it made then, whose
    /// pieces it marks as new.
    /// </summary>
    private List<long> newOptainSaved = new List<long>();
    public List<long> newOptainList = new List<long>();

    private readonly Func<TInfo, long> getInstanceId;
    private readonly Func<TInfo, TData> createItem;
    private readonly Action<InventoryCreatureData, long> unSetFromCreature;

    /// <summary>
    /// getInstanceId reads the instance id the info names, createItem makes a new piece from the
    /// info, unSetFromCreature takes the piece (by instance id) off the hero wearing it.
    /// </summary>
    protected InventoryWearableManagerBase(Func<TInfo, long> getInstanceId, Func<TInfo, TData> createItem,
        Action<InventoryCreatureData, long> unSetFromCreature)
    {
        this.getInstanceId = getInstanceId;
        this.createItem = createItem;
        this.unSetFromCreature = unSetFromCreature;
    }

    /// <summary>
    /// The pieces a hero wears.
    /// </summary>
    public List<TData> usedItems
    {
        get { return items.FindAll(item => item.isWeared()); }
    }

    public TData GetItem(int index)
    {
        return GetItemAtIndex(index);
    }

    public TData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    /// <summary>
    /// Takes the server's values: the held piece is updated in place, or a new one added.
    /// </summary>
    public TData UpdateItem(TInfo info)
    {
        if (info == null)
            return null;

        TData item = GetItem(getInstanceId(info));
        if (item == null)
        {
            item = createItem(info);
            AddItem(item);
        }
        else
        {
            item.UpdateData(info);
        }
        return item;
    }

    /// <summary>
    /// Takes the piece out, off the hero wearing it first; returns it, null when not held.
    /// </summary>
    public override TData RemoveItem(long instanceId)
    {
        TData item = GetItem(instanceId);
        if (item == null)
            return null;

        if (item.isWeared())
        {
            InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(item.creatureInstanceID);
            if (creature != null)
                unSetFromCreature(creature, item.instanceId);
        }

        newOptainSaved.Remove(instanceId);
        return base.RemoveItem(instanceId);
    }

    /// <summary>
    /// Marks the piece new until the equipment menu has shown it; the menu shows the notice.
    /// </summary>
    protected void SaveNewOptain(long instanceId)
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
