using System.Collections.Generic;

/// <summary>
/// The heroes: the player's own, or while visiting the visited lord's (InventoryManagerBase).
/// GetItem takes a list index (int) or an instance id (long).
/// </summary>
public class InventoryCreatureManager : InventoryManagerBase<InventoryCreatureData>
{
    public static InventoryCreatureManager instance = new InventoryCreatureManager();

    /// <summary>
    /// Off while a whole inventory is loaded: the heroes skip recomputing what they wear until it
    /// is turned on again and each is updated once.
    /// </summary>
    public bool updateDynamicPotentialData = true;

    /// <summary>
    /// Hero kinds (data ids) obtained since a window of that type last made its list, and the
    /// list it made, whose heroes it marks as new.
    /// </summary>
    private Dictionary<NewOptainCreatureTypes, HashSet<int>> newOptainSaved = new Dictionary<NewOptainCreatureTypes, HashSet<int>>();
    private Dictionary<NewOptainCreatureTypes, List<int>> newOptainLists = new Dictionary<NewOptainCreatureTypes, List<int>>();

    public IEnumerable<InventoryCreatureData> creatureItems
    {
        get { return items; }
    }

    /// <summary>
    /// Hero kinds there are, the most heroes a lord can own (one of each kind).
    /// </summary>
    public int maxCount
    {
        get { return CreatureKindManager.instance.maxCount; }
    }

    public InventoryCreatureData GetItem(int index)
    {
        return GetItemAtIndex(index);
    }

    public InventoryCreatureData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    /// <summary>
    /// The owned hero of the same kind as creatureId, at whatever grade; null when none is owned.
    /// </summary>
    public InventoryCreatureData GetItemAsSameCreature(int creatureId)
    {
        return items.Find(item => GameRule.IsSameCreature(item.dataId, creatureId));
    }

    /// <summary>
    /// A hero the lord already had (the login list, a visited lord's heroes).
    /// </summary>
    public void AddOwnedCreature(InventoryCreatureData creature)
    {
        base.AddItem(creature);
    }

    /// <summary>
    /// A hero just obtained: it is marked new for the hero windows and the menu shows the notice.
    /// </summary>
    public override void AddItem(InventoryCreatureData creature)
    {
        if (creature == null)
            return;

        base.AddItem(creature);
        if (IsVisitMode())
            return;

        foreach (NewOptainCreatureTypes type in System.Enum.GetValues(typeof(NewOptainCreatureTypes)))
            GetNewOptainSaved(type).Add(creature.dataId);

        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewHero, true);
    }

    /// <summary>
    /// Applies the server's values to the hero with instance id crsIdx, in place, so references to
    /// it see them; a hero not held yet is added. Returns the hero.
    /// </summary>
    public InventoryCreatureData UpdateItem(long crsIdx, CreatureInfo info)
    {
        if (info == null)
            return null;

        InventoryCreatureData creature = GetItem(crsIdx);
        if (creature == null)
        {
            creature = new InventoryCreatureData(info, IsVisitMode() ? LordType.Random : LordType.Mine);
            base.AddItem(creature);
        }
        else
        {
            creature.UpdateCreatureInfo(info);
        }

        creature.UpdateDynamicData();
        return creature;
    }

    /// <summary>
    /// Called as a hero window of this type opens: the heroes obtained since it last opened become
    /// its new ones, and the next opening starts afresh.
    /// </summary>
    public void MakeNewOptainList(NewOptainCreatureTypes type)
    {
        HashSet<int> saved = GetNewOptainSaved(type);
        newOptainLists[type] = new List<int>(saved);
        saved.Clear();
    }

    /// <summary>
    /// True when the hero kind is in a list MakeNewOptainList made.
    /// </summary>
    public bool IsContainNewOptain(int dataId)
    {
        foreach (List<int> list in newOptainLists.Values)
        {
            if (list.Contains(dataId))
                return true;
        }
        return false;
    }

    private HashSet<int> GetNewOptainSaved(NewOptainCreatureTypes type)
    {
        HashSet<int> saved;
        if (newOptainSaved.TryGetValue(type, out saved) == false)
        {
            saved = new HashSet<int>();
            newOptainSaved.Add(type, saved);
        }
        return saved;
    }
}
