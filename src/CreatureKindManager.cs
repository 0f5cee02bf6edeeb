using System.Collections.Generic;

/// <summary>
/// Every hero kind of the creature table, one entry per kind (the grades of a hero share a kind),
/// in kind order; the hero inventory lists one slot per kind. Made by Create once the tables are
/// loaded (login).
/// </summary>
public class CreatureKindManager
{
    public static CreatureKindManager instance = new CreatureKindManager();

    public List<CreatureKind> creatureKinds = new List<CreatureKind>();

    public int maxCount
    {
        get { return creatureKinds.Count; }
    }

    /// <summary>
    /// Builds the kinds from the creature table's heroes: each kind stands for its lowest grade
    /// form (the lowest creature id of the kind).
    /// </summary>
    public void Create()
    {
        creatureKinds.Clear();
        Dictionary<int, CreatureKind> byKind = new Dictionary<int, CreatureKind>();
        foreach (CreatureData creatureData in CreatureDataManager.instance.data)
        {
            if (creatureData == null || GameRule.GetCreatureNumbering(creatureData.creatureId).category != GameRule.HeroCategory)
            {
                continue;
            }

            CreatureKind creatureKind;
            if (byKind.TryGetValue(creatureData.kind, out creatureKind) == false)
            {
                creatureKind = new CreatureKind();
                creatureKind.kind = creatureData.kind;
                creatureKind.creatureData = creatureData;
                byKind.Add(creatureData.kind, creatureKind);
                creatureKinds.Add(creatureKind);
            }
            else if (creatureData.creatureId < creatureKind.creatureData.creatureId)
            {
                creatureKind.creatureData = creatureData;
            }
        }
        creatureKinds.Sort((a, b) => a.kind.CompareTo(b.kind));
    }

    /// <summary>
    /// The kind at index (kind order); null for an index out of the list.
    /// </summary>
    public CreatureKind GetCreatureKindAtIndex(int index)
    {
        if (index < 0 || index >= creatureKinds.Count)
        {
            return null;
        }
        return creatureKinds[index];
    }
}
