using System.Collections.Generic;

/// <summary>
/// What the player's stores share. While the GUI shows another lord (GUIManager.visitMode is not
/// None), every store answers with that lord's data, which ClearVisitCache empties before a visit
/// loads it; otherwise with the player's own.
/// </summary>
public abstract class InventoryManagerBase
{
    public static bool IsVisitMode()
    {
        return GUIManager.instance != null && GUIManager.instance.visitMode != VisitMode.None;
    }
}

/// <summary>
/// One kind of owned piece (heroes, equipment, runes, …), kept in the order it arrived.
/// </summary>
public abstract class InventoryManagerBase<T> : InventoryManagerBase where T : InventoryDataBase
{
    protected List<T> myItems = new List<T>();
    protected List<T> visitItems = new List<T>();

    /// <summary>
    /// Lord whose data the visit store holds, -1 before any visit.
    /// </summary>
    public long visitUserId = -1;

    /// <summary>
    /// False for a kind a visit does not show (items, monsters): it always answers with the
    /// player's own.
    /// </summary>
    protected virtual bool isVisitable
    {
        get { return true; }
    }

    public List<T> items
    {
        get { return isVisitable && IsVisitMode() ? visitItems : myItems; }
    }

    public int count
    {
        get { return items.Count; }
    }

    protected T GetItemAtIndex(int index)
    {
        List<T> list = items;
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    protected T GetItemAtInstanceId(long instanceId)
    {
        return items.Find(item => item.instanceId == instanceId);
    }

    /// <summary>
    /// Adds the piece; one the store already has under the same instanceId is replaced by it, in
    /// its place.
    /// </summary>
    public virtual void AddItem(T item)
    {
        if (item == null)
            return;

        List<T> list = items;
        int index = list.FindIndex(i => i.instanceId == item.instanceId);
        if (index >= 0)
            list[index] = item;
        else
            list.Add(item);
    }

    /// <summary>
    /// Takes the piece out and returns it; null when the store does not have it.
    /// </summary>
    public virtual T RemoveItem(long instanceId)
    {
        List<T> list = items;
        int index = list.FindIndex(i => i.instanceId == instanceId);
        if (index < 0)
            return null;

        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    /// <summary>
    /// Drops what an earlier visit loaded, so a visit to userId starts empty.
    /// </summary>
    public void ClearVisitCache(long userId)
    {
        visitItems.Clear();
        visitUserId = userId;
    }
}
