using System.Collections.Generic;

/// <summary>
/// Another lord's PVP team as the server sends it for a match (MatchingLordInfo): the lord, and
/// the heroes built with what they wear. The heroes are kept here, apart from the player's
/// inventory; the team's slots hold their instance ids in the order sent.
/// </summary>
public class PVPOpponentTeam : TeamManager
{
    public MatchingLordInfo lordInfo;
    public List<InventoryCreatureData> creatures = new List<InventoryCreatureData>();

    public PVPOpponentTeam()
        : base(1, PVPManager.TeamMemberCount, PVPManager.TeamMemberCount)
    {
    }

    public PVPOpponentTeam(MatchingLordInfo info)
        : this()
    {
        SetLordInfo(info);
    }

    /// <summary>
    /// Builds the heroes from the reply; each piece a hero wears is bound to it by the hero code
    /// it names (crs_code), or by its crs_idx when it names none.
    /// </summary>
    public void SetLordInfo(MatchingLordInfo info)
    {
        lordInfo = info;
        creatures.Clear();
        SetMembers(null);
        if (info == null || info.creatures == null)
            return;

        foreach (CreatureInfo creatureInfo in info.creatures)
        {
            if (creatureInfo == null)
                continue;
            creatures.Add(new InventoryCreatureData(creatureInfo, LordType.Player));
        }

        if (info.equipments != null)
        {
            foreach (EquipmentInfo_forFriend equipmentInfo in info.equipments)
            {
                InventoryCreatureData creature = FindWearer(equipmentInfo.crs_code, equipmentInfo.crs_idx);
                if (creature == null)
                    continue;

                InventoryEquipmentData equipment = new InventoryEquipmentData(equipmentInfo);
                equipment.creatureInstanceID = creature.instanceId;
                creature.equipments.Add(equipment);
            }
        }

        if (info.runes != null)
        {
            foreach (RuneInfo_forFriend runeInfo in info.runes)
            {
                InventoryCreatureData creature = FindWearer(runeInfo.crs_code, runeInfo.crs_idx);
                if (creature == null)
                    continue;

                InventoryRuneData rune = new InventoryRuneData(runeInfo);
                rune.creatureInstanceID = creature.instanceId;
                creature.runes.Add(rune);
            }
        }

        if (info.all_costumes != null)
        {
            foreach (CostumeInfo_forFriend costumeInfo in info.all_costumes)
            {
                InventoryCreatureData creature = FindWearer(costumeInfo.crs_code, costumeInfo.crs_idx);
                if (creature != null)
                    creature.AddRetentionCostumes(new InventoryCostumeData(costumeInfo));
            }
        }

        if (info.costumes != null)
        {
            foreach (CostumeInfo_forFriend costumeInfo in info.costumes)
            {
                InventoryCreatureData creature = FindWearer(costumeInfo.crs_code, costumeInfo.crs_idx);
                if (creature != null)
                    creature.SetCostome(new InventoryCostumeData(costumeInfo), false);
            }
        }

        if (info.all_soulgears != null)
        {
            foreach (SoulGearInfo soulGearInfo in info.all_soulgears)
            {
                InventoryCreatureData creature = FindWearer(null, soulGearInfo.crs_idx);
                if (creature != null)
                    creature.AddRetentionSoulGear(new InventorySoulGearData(soulGearInfo, true));
            }
        }

        if (info.soulgears != null)
        {
            foreach (SoulGearInfo soulGearInfo in info.soulgears)
            {
                InventoryCreatureData creature = FindWearer(null, soulGearInfo.crs_idx);
                if (creature != null)
                    creature.SetSoulGear(new InventorySoulGearData(soulGearInfo, true), false);
            }
        }

        long[] slots = new long[creatures.Count];
        for (int i = 0; i < creatures.Count; i++)
        {
            creatures[i].UpdateDynamicData();
            slots[i] = creatures[i].instanceId;
        }
        SetMembers(slots);
    }

    private InventoryCreatureData FindWearer(string creatureCode, long creatureInstanceId)
    {
        int creatureId = DataFunc.ConvertHexU32(creatureCode);
        if (Global.IsValidValue(creatureId))
            return creatures.Find(c => GameRule.IsSameCreature(c.dataId, creatureId));
        return creatures.Find(c => c.instanceId == creatureInstanceId);
    }

    protected override InventoryCreatureData FindCreature(long instanceId)
    {
        return creatures.Find(c => c.instanceId == instanceId);
    }

    /// <summary>
    /// The opponent's hero a battle object stands for: by its instance id, or else by its
    /// creature id; null when the team has no such hero.
    /// </summary>
    public InventoryCreatureData GetCreatureDataByCreatureId(long creatureId)
    {
        InventoryCreatureData creature = FindCreature(creatureId);
        if (creature != null)
            return creature;
        return creatures.Find(c => c.dataId == creatureId);
    }
}
