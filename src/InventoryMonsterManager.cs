using System.Collections.Generic;

/// <summary>
/// The monsters (material creatures) the player owns.
/// </summary>
public class InventoryMonsterManager : InventoryManagerBase<InventoryMonsterData>
{
    public static InventoryMonsterManager instance = new InventoryMonsterManager();

    protected override bool isVisitable
    {
        get { return false; }
    }

    /// <summary>
    /// Monsters (instance ids) obtained that the player has not been shown yet.
    /// </summary>
    public List<long> newOptainSaved = new List<long>();

    public InventoryMonsterData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    /// <summary>
    /// Takes the server's values: the held monster is updated in place, or a new one added.
    /// </summary>
    public InventoryMonsterData UpdateItem(MonsterInfo info)
    {
        if (info == null)
            return null;

        InventoryMonsterData monster = GetItem(info.mon_idx);
        if (monster == null)
        {
            monster = new InventoryMonsterData(info);
            AddItem(monster);
        }
        else
        {
            monster.UpdateData(info);
        }
        return monster;
    }

    public override InventoryMonsterData RemoveItem(long instanceId)
    {
        newOptainSaved.Remove(instanceId);
        return base.RemoveItem(instanceId);
    }

    public void SaveNewCreatureOptain(long instanceId)
    {
        if (newOptainSaved.Contains(instanceId) == false)
            newOptainSaved.Add(instanceId);
    }
}
