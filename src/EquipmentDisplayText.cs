/// <summary>
/// The texts the equipment screens show for a piece of equipment or a rune, built from the string
/// table: the tables name no equipment, so a piece is called by its kind and slot ("Set Weapon"),
/// a rune by its slot, a grade by the grade names of the equipment book (20816 and on).
/// </summary>
public static class EquipmentDisplayText
{
    /// <summary>
    /// The first of the five grade names (Value 20816 to 20820), as the equipment book uses them.
    /// </summary>
    private const int GradeNameStringId = 20816;
    private const int GradeNameCount = 5;

    public static string GetEquipmentName(EquipTable equipTable)
    {
        if (equipTable == null)
        {
            return string.Empty;
        }
        return string.Format(StringTableManager.GetString(UIText.EquipmentNameFormat),
            GetEquipTypeName(equipTable.equipType), GetEquipCategoryName(equipTable.equipCategory));
    }

    public static string GetEquipTypeName(int equipType)
    {
        switch ((EquipType)equipType)
        {
            case EquipType.Platinum:
                return StringTableManager.GetString(UIText.EquipTypePlatinum);
            case EquipType.Set:
                return StringTableManager.GetString(UIText.EquipTypeSet);
            default:
                return StringTableManager.GetString(UIText.EquipTypeNormal);
        }
    }

    /// <summary>
    /// Category 1 is the weapon, 2 the armor, 3 the accessory; anything else has no name.
    /// </summary>
    public static string GetEquipCategoryName(int equipCategory)
    {
        switch (equipCategory)
        {
            case 1:
                return StringTableManager.GetString(UIText.EquipCategoryWeapon);
            case 2:
                return StringTableManager.GetString(UIText.EquipCategoryArmor);
            case 3:
                return StringTableManager.GetString(UIText.EquipCategoryAccessory);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Grades 1 to 5 use the book's grade names; others (the rune tab) the plain format.
    /// </summary>
    public static string GetGradeName(int grade)
    {
        if (grade >= 1 && grade <= GradeNameCount)
        {
            return StringTableManager.GetStringAtValue(GradeNameStringId + grade - 1);
        }
        return string.Format(StringTableManager.GetString(UIText.EquipGradeFormat), grade);
    }

    public static string GetEnchantText(int enchantCount)
    {
        return string.Format(StringTableManager.GetString(UIText.EquipEnchantFormat), enchantCount);
    }

    public static string GetEnchantWithMaxText(int enchantCount, int maxEnchantCount)
    {
        return string.Format(StringTableManager.GetString(UIText.EquipEnchantMaxFormat), enchantCount, maxEnchantCount);
    }

    public static string GetQualityText(int quality)
    {
        return string.Format(StringTableManager.GetString(UIText.EquipQualityFormat), quality);
    }

    /// <summary>
    /// The sprite of a quality frame, "equip_quality_1" and on.
    /// </summary>
    public static string GetQualitySpriteName(int quality)
    {
        return "equip_quality_" + quality;
    }

    /// <summary>
    /// One line of an option list; index counts from 0.
    /// </summary>
    public static string GetOptionText(int index, string option)
    {
        return string.Format(StringTableManager.GetString(UIText.EquipOptionFormat), index + 1, option);
    }

    public static string GetSetName(int setGroupId)
    {
        return string.Format(StringTableManager.GetString(UIText.EquipSetNameFormat), setGroupId);
    }

    /// <summary>
    /// What the set bonus asks of the wearer (the two-piece entry's condition text, with the
    /// hero's name for a hero condition); empty for a set without a condition.
    /// </summary>
    public static string GetSetConditionText(int setGroupId)
    {
        SetItemTable setData = SetItemTableManager.instance.GetDataByIdAndCount(setGroupId, 2);
        if (setData == null || (EffectConditionType)setData.setPreconditionid == EffectConditionType.None)
        {
            return string.Empty;
        }
        if ((EffectConditionType)setData.setPreconditionid == EffectConditionType.CasterCreature)
        {
            CreatureData creatureData = CreatureDataManager.GetData(setData.preconValue2);
            string creatureName = creatureData != null ? creatureData.name : string.Empty;
            return string.Format(StringTableManager.GetStringAtValue(setData.errerstringid), creatureName, creatureName);
        }
        return StringTableManager.GetStringAtValue(setData.errerstringid);
    }

    public static string GetRuneName(RuneTable runeTable)
    {
        if (runeTable == null)
        {
            return string.Empty;
        }
        return string.Format(StringTableManager.GetString(UIText.RuneNameFormat), GetRuneSlotName(runeTable.runeSlot));
    }

    public static string GetRuneSlotName(int runeSlot)
    {
        switch ((RuneCategory)runeSlot)
        {
            case RuneCategory.Weapon:
                return StringTableManager.GetString(UIText.RuneSlotWeapon);
            case RuneCategory.Shield:
                return StringTableManager.GetString(UIText.RuneSlotShield);
            case RuneCategory.Accessory:
                return StringTableManager.GetString(UIText.RuneSlotAccessory);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// A difference with its sign: "+2", "-1", "0".
    /// </summary>
    public static string GetSignedNumber(int value)
    {
        return value > 0 ? "+" + value : value.ToString();
    }

    /// <summary>
    /// The name of the hero wearing a piece, empty when nobody does (or the hero is not held).
    /// </summary>
    public static string GetWearerName(long creatureInstanceID)
    {
        if (creatureInstanceID == -1)
        {
            return string.Empty;
        }
        InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(creatureInstanceID);
        return creature != null ? creature.name : string.Empty;
    }
}
