using UnityEngine;

/// <summary>
/// The icon of a monster (a creature as a reward or in the monster inventory): its picture from
/// the monster icons, name, level and count. The genes of a hero are shown on it too, as the
/// hero's picture with the number of genes.
/// </summary>
public class PortraitIconAsMonster : PortraitIconBase
{
    /// <summary>
    /// Shows an owned monster at its level (an entry of another kind leaves the icon empty).
    /// </summary>
    public override void UpdateDisplay(InventoryDataBase data)
    {
        base.UpdateDisplay(data);

        InventoryMonsterData monster = data as InventoryMonsterData;
        if (monster == null)
        {
            curItem = null;
            dataID = Global.INVALID_VALUE;
            return;
        }

        CreatureData creatureData = monster.data != null ? monster.data : CreatureDataManager.GetData(monster.dataId);
        ShowCreature(creatureData, AtlasType.MonsterIcon);
        UpdateDisplayAtLevel(monster.level);
    }

    /// <summary>
    /// Shows a monster of the table at a level, not owned.
    /// </summary>
    public override void UpdateDisplay(CreatureData creatureData, int level)
    {
        ClearContent();
        if (creatureData == null)
            return;

        dataID = creatureData.creatureId;
        ShowCreature(creatureData, AtlasType.MonsterIcon);
        UpdateDisplayAtLevel(level);
    }

    /// <summary>
    /// Shows genes of a hero: the hero's picture and name with the number of genes.
    /// </summary>
    public void UpdateDisplayAsGene(GeneData gene, int count)
    {
        ClearContent();
        if (gene == null)
            return;

        dataID = gene.geneID;
        CreatureData creatureData = CreatureDataManager.GetData(gene.creatureId);
        ShowCreature(creatureData, AtlasType.PlayerIcon);
        UpdateDisplayAtCount(count);
    }
}
