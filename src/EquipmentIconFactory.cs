using UnityEngine;

/// <summary>
/// Makes the equipment, rune and item icons the equipment screens show, from the shared icon
/// prefabs (WidgetGUIPrefabs), placed under a parent of the screen.
/// </summary>
public static class EquipmentIconFactory
{
    public static PortraitIconAsEquip CreateEquipIcon(Transform parent)
    {
        WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        PortraitIconAsEquip iconPrefab = prefabs.equipIconPrefab;
        PortraitIconAsEquip icon = Object.Instantiate(iconPrefab) as PortraitIconAsEquip;
        UtilFunc.SetTransform(icon.gameObject, parent, iconPrefab.transform);
        return icon;
    }

    public static PortraitIconAsRune CreateRuneIcon(Transform parent)
    {
        WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        PortraitIconAsRune iconPrefab = prefabs.RuneIconPrefab;
        PortraitIconAsRune icon = Object.Instantiate(iconPrefab) as PortraitIconAsRune;
        UtilFunc.SetTransform(icon.gameObject, parent, iconPrefab.transform);
        return icon;
    }

    /// <summary>
    /// Shows a piece on an equipment icon: its kind, grade with enhance level and quality.
    /// </summary>
    public static void ShowEquipment(PortraitIconAsEquip icon, EquipTable equipTable, int enchantCount)
    {
        if (equipTable == null)
        {
            icon.gameObject.SetActive(false);
            return;
        }
        icon.gameObject.SetActive(true);
        icon.UpdateDisplay(equipTable);
        icon.UpdateDisplayAtGradeWithEnchant(equipTable.equipGrade, enchantCount);
        icon.UpdateDisplayAtQuality((EquipQuality)equipTable.quality, false);
    }
}
