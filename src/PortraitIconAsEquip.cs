using UnityEngine;

/// <summary>
/// The icon of a piece of equipment: its picture by type and grade, its grade with the enhance
/// level, and the frame of its quality (unique, legend) with the transcended mark.
/// </summary>
public class PortraitIconAsEquip : PortraitIconBase
{
    [SerializeField] protected UILabel uiEnchantLabel;
    [SerializeField] protected UISprite uiQualitySprite;
    [SerializeField] protected GameObject uiTranscendObject;

    protected override void InitMarks()
    {
        base.InitMarks();
        SetActive(uiTranscendObject, false);
    }

    protected override void ClearContent()
    {
        base.ClearContent();
        SetLabel(uiEnchantLabel, string.Empty, false);
        SetSprite(uiQualitySprite, null, string.Empty);
        SetActive(uiQualitySprite, false);
        SetActive(uiTranscendObject, false);
    }

    /// <summary>
    /// Shows an owned piece (an entry of another kind leaves the icon empty).
    /// </summary>
    public override void UpdateDisplay(InventoryDataBase data)
    {
        base.UpdateDisplay(data);

        InventoryEquipmentData equipment = data as InventoryEquipmentData;
        if (equipment == null)
        {
            curItem = null;
            dataID = Global.INVALID_VALUE;
            return;
        }

        EquipTable table = equipment.data != null ? equipment.data : EquipTableManager.GetData(equipment.dataId);
        ShowEquip(table);
        if (table != null)
        {
            UpdateDisplayAtGradeWithEnchant(table.equipGrade, equipment.enchantCount);
            UpdateDisplayAtQuality((EquipQuality)table.quality, false);
        }
    }

    /// <summary>
    /// Shows a piece of the table, not owned, at its grade.
    /// </summary>
    public void UpdateDisplay(EquipTable table)
    {
        ClearContent();
        if (table == null)
            return;

        dataID = table.equipId;
        ShowEquip(table);
        UpdateDisplayAtGrade(table.equipGrade);
    }

    /// <summary>
    /// The grade and the enhance level ("+n"; 0 or less shows none).
    /// </summary>
    public void UpdateDisplayAtGradeWithEnchant(int grade, int enchantCount)
    {
        EnsureMarkInitialized();
        UpdateDisplayAtGrade(grade);

        bool isShow = enchantCount > 0;
        SetLabel(uiEnchantLabel, isShow ? string.Format(StringTableManager.GetString(UIText.IconEnchant), enchantCount) : string.Empty, isShow);
    }

    /// <summary>
    /// The frame of the quality (none for common pieces) and the transcended mark.
    /// </summary>
    public void UpdateDisplayAtQuality(EquipQuality quality, bool isTranscend)
    {
        EnsureMarkInitialized();
        bool isShow = quality > EquipQuality.Normal;
        SetActive(uiQualitySprite, isShow);
        if (isShow)
            SetSprite(uiQualitySprite, AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), "Frame_Quality_" + quality);
        else
            SetSprite(uiQualitySprite, null, string.Empty);
        SetActive(uiTranscendObject, isTranscend);
    }

    private void ShowEquip(EquipTable table)
    {
        if (table == null)
            return;

        SetSprite(uiIconSprite, AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), "Icon_Equip_" + GameRule.GetEquipIconIndex(table) + "_" + table.equipGrade);
    }
}
