using System.Collections.Generic;

/// <summary>
/// One hero the player (or a visited or recommended lord) has, with what it wears: equipment,
/// runes, a costume and soul gears. Worn items keep their own creatureInstanceID in step with the
/// lists here. Costumes and soul gears made for this hero that it owns but does not wear are its
/// retention lists.
/// </summary>
public class InventoryCreatureData : InventoryDataBase
{
    public const int PotentialSlotCount = 5;
    public const int SoulGearPartsCount = 3;

    public CreatureData data;
    public LordType lordType;

    public byte grade;
    public int level;
    public int maxLevel;
    public int exp;
    public byte passiveLevel;
    public int[] skillLevels = new int[4];
    public float mastery;
    /// <summary>
    /// Kind number of the hero (shared by its grades), used for buff events.
    /// </summary>
    public int numbering;
    /// <summary>
    /// HP left in the dimension break; 0 means the hero is down there, -1 that no value was set.
    /// </summary>
    public int dimensionHp = -1;
    /// <summary>
    /// Slot n is potentials[n - 1]; every slot holds a PotentialData, empty ones too.
    /// </summary>
    public PotentialData[] potentials = new PotentialData[PotentialSlotCount];
    /// <summary>
    /// Combat power as of the last UpdateDynamicData.
    /// </summary>
    public int combatPower;
    /// <summary>
    /// Set when what the hero wears changed; the view showing its model rebuilds it and clears
    /// the flag.
    /// </summary>
    public bool isNeedUpdateModel;

    public InventoryCostumeData costume;
    public List<InventoryCostumeData> retentionCostumes = new List<InventoryCostumeData>();
    public List<InventorySoulGearData> activeSoulGears = new List<InventorySoulGearData>();
    public List<InventorySoulGearData> retentionSoulGears = new List<InventorySoulGearData>();
    public List<InventoryEquipmentData> equipments = new List<InventoryEquipmentData>();
    public List<InventoryRuneData> runes = new List<InventoryRuneData>();

    public string name { get { return data != null ? data.name : string.Empty; } }
    public string title { get { return data != null ? data.title : string.Empty; } }

    public InventoryCreatureData(CreatureInfo info, LordType lordType)
    {
        this.lordType = lordType;
        for (int i = 0; i < potentials.Length; i++)
            potentials[i] = new PotentialData();

        UpdateCreatureInfo(info);
    }

    /// <summary>
    /// Takes the server's values; crs_code is the hex table code of the hero.
    /// </summary>
    public void UpdateCreatureInfo(CreatureInfo info)
    {
        instanceId = info.crs_idx;
        dataId = DataFunc.ConvertHexU32(info.crs_code);
        data = CreatureDataManager.GetData(dataId);
        numbering = GameRule.GetCreatureNumbering(dataId).numbering;
        grade = info.grade;
        level = info.crs_level;
        exp = info.experience;
        passiveLevel = info.passive_level;
        skillLevels[0] = info.skill_level_01;
        skillLevels[1] = info.skill_level_02;
        skillLevels[2] = info.skill_level_03;
        skillLevels[3] = info.skill_level_04;
        mastery = info.mastery;

        if (info.potentials != null)
        {
            foreach (PotentialInfo potential in info.potentials)
            {
                int index = potential.pt_no - 1;
                if (index >= 0 && index < potentials.Length)
                    potentials[index].CopyPotential(potential);
            }
        }
    }

    public void SetMaxLevel(int levelMax)
    {
        maxLevel = levelMax;
    }

    public void UpdatePotential(PotentialInfo info)
    {
        if (info == null)
            return;

        int index = info.pt_no - 1;
        if (index < 0 || index >= potentials.Length)
            return;

        potentials[index].CopyPotential(info);
        UpdateDynamicData();
    }

    /// <summary>
    /// Recomputes what depends on the worn items and potentials. While the inventory loads
    /// everything at once, InventoryCreatureManager turns updateDynamicPotentialData off and
    /// updates every hero once at the end.
    /// </summary>
    public void UpdateDynamicData()
    {
        if (InventoryCreatureManager.instance.updateDynamicPotentialData == false)
            return;

        combatPower = GameRule.GetCombatPower(this);
    }

    public void UpdateModel()
    {
        isNeedUpdateModel = true;
    }

    /// <summary>
    /// Only the player's own heroes take runes; a visited or recommended lord's hero does not.
    /// </summary>
    public bool CanEquipRune()
    {
        return lordType != LordType.Random && lordType != LordType.Player;
    }

    /// <summary>
    /// True when the hero is a member of one of the attack teams.
    /// </summary>
    public bool IsAttackTeam()
    {
        for (int team = 0; team < 5; team++)
        {
            for (int member = 0; member < 5; member++)
            {
                if (AttackTeamManager.instance.GetMember(team, member) == instanceId)
                    return true;
            }
        }
        return false;
    }

    #region Equipment
    public InventoryEquipmentData GetEquipment(EquipCategory category, int equipGrade)
    {
        return equipments.Find(e => e.data != null && e.data.equipCategory == (int)category && e.data.equipGrade == equipGrade);
    }

    public InventoryEquipmentData[] GetAllEquipment()
    {
        return equipments.ToArray();
    }

    /// <summary>
    /// Puts the equipment on; what the hero wore in the same category and grade comes off.
    /// isUpdate recomputes the dynamic data at once (off while the inventory loads).
    /// </summary>
    public void SetEquipment(long equipInstanceId, bool isUpdate = true)
    {
        InventoryEquipmentData equipment = InventoryEquipmentManager.instance.GetItem(equipInstanceId);
        if (equipment == null)
            return;

        if (equipment.data != null)
        {
            InventoryEquipmentData worn = GetEquipment((EquipCategory)equipment.data.equipCategory, equipment.data.equipGrade);
            if (worn != null && worn != equipment)
            {
                equipments.Remove(worn);
                worn.creatureInstanceID = -1;
            }
        }

        if (equipments.Contains(equipment) == false)
            equipments.Add(equipment);
        equipment.creatureInstanceID = instanceId;

        if (isUpdate)
            UpdateDynamicData();
    }

    public void UnSetEquipment(long equipInstanceId)
    {
        InventoryEquipmentData equipment = equipments.Find(e => e.instanceId == equipInstanceId);
        if (equipment == null)
            return;

        equipments.Remove(equipment);
        equipment.creatureInstanceID = -1;
        UpdateDynamicData();
    }

    /// <summary>
    /// Takes off everything of one equipment grade.
    /// </summary>
    public void UnSetEquipmentByGrade(int equipGrade)
    {
        List<InventoryEquipmentData> removed = equipments.FindAll(e => e.data != null && e.data.equipGrade == equipGrade);
        if (removed.Count == 0)
            return;

        foreach (InventoryEquipmentData equipment in removed)
        {
            equipments.Remove(equipment);
            equipment.creatureInstanceID = -1;
        }
        UpdateDynamicData();
    }
    #endregion

    #region Rune
    public InventoryRuneData GetRune(RuneCategory category)
    {
        return runes.Find(r => r.data != null && r.data.runeSlot == (int)category);
    }

    /// <summary>
    /// Fits the rune; the rune in the same slot comes off the hero, and the reply's entry for it
    /// (before or after this one) frees it.
    /// </summary>
    public void SetRune(long runeInstanceId, bool isUpdate = true)
    {
        InventoryRuneData rune = InventoryRuneManager.instance.GetItem(runeInstanceId);
        if (rune == null)
            return;

        if (rune.data != null)
        {
            InventoryRuneData fitted = GetRune((RuneCategory)rune.data.runeSlot);
            if (fitted != null && fitted != rune)
            {
                runes.Remove(fitted);
            }
        }

        if (runes.Contains(rune) == false)
            runes.Add(rune);
        rune.creatureInstanceID = instanceId;

        if (isUpdate)
            UpdateDynamicData();
    }

    public void UnSetRune(long runeInstanceId)
    {
        InventoryRuneData rune = InventoryRuneManager.instance.GetItem(runeInstanceId);
        if (rune == null)
            return;

        runes.Remove(rune);
        rune.creatureInstanceID = -1;
        UpdateDynamicData();
    }

    public void UnSetRuneBySlot(RuneCategory category)
    {
        InventoryRuneData rune = GetRune(category);
        if (rune == null)
            return;

        UnSetRune(rune.instanceId);
    }
    #endregion

    #region Costume
    public void AddRetentionCostumes(InventoryCostumeData costumeData)
    {
        if (costumeData == null)
            return;
        if (retentionCostumes.Exists(c => c.instanceId == costumeData.instanceId))
            return;

        retentionCostumes.Add(costumeData);
    }

    /// <summary>
    /// Wears the costume, or takes the worn one off when costumeData is null.
    /// </summary>
    public void SetCostome(InventoryCostumeData costumeData, bool isUpdate)
    {
        if (costume != null && costume != costumeData && costume.creatureInstanceID == instanceId)
            costume.creatureInstanceID = -1;

        costume = costumeData;
        if (costume != null)
            costume.creatureInstanceID = instanceId;

        if (isUpdate)
            UpdateDynamicData();
    }
    #endregion

    #region SoulGear
    public void AddRetentionSoulGear(InventorySoulGearData soulGear)
    {
        if (soulGear == null)
            return;
        if (retentionSoulGears.Exists(s => s.instanceId == soulGear.instanceId))
            return;

        retentionSoulGears.Add(soulGear);
    }

    public InventorySoulGearData GetActiveSoulGear(SoulGearParts parts)
    {
        return activeSoulGears.Find(s => s.data != null && s.data.parts == (int)parts);
    }

    /// <summary>
    /// Table rows of the worn soul gears, indexed by part - 1; null where a part is empty.
    /// </summary>
    public SoulGearTable[] GetActiveSoulGearTables()
    {
        SoulGearTable[] tables = new SoulGearTable[SoulGearPartsCount];
        foreach (InventorySoulGearData soulGear in activeSoulGears)
        {
            if (soulGear.data == null)
                continue;

            int index = soulGear.data.parts - 1;
            if (index >= 0 && index < tables.Length)
                tables[index] = soulGear.data;
        }
        return tables;
    }

    /// <summary>
    /// Sets the gear on its part, replacing the gear worn there.
    /// </summary>
    public void SetSoulGear(InventorySoulGearData soulGear, bool isUpdate)
    {
        if (soulGear == null)
            return;

        if (soulGear.data != null)
        {
            InventorySoulGearData worn = GetActiveSoulGear((SoulGearParts)soulGear.data.parts);
            if (worn != null && worn != soulGear)
            {
                activeSoulGears.Remove(worn);
                worn.creatureInstanceID = -1;
            }
        }

        if (activeSoulGears.Contains(soulGear) == false)
            activeSoulGears.Add(soulGear);
        soulGear.creatureInstanceID = instanceId;
        AddRetentionSoulGear(soulGear);

        if (isUpdate)
            UpdateDynamicData();
    }

    public void UnsetSoulGear(long soulGearInstanceId, bool isUpdate)
    {
        InventorySoulGearData soulGear = activeSoulGears.Find(s => s.instanceId == soulGearInstanceId);
        if (soulGear == null)
            return;

        activeSoulGears.Remove(soulGear);
        soulGear.creatureInstanceID = -1;

        if (isUpdate)
            UpdateDynamicData();
    }
    #endregion
}
