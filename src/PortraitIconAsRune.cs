using UnityEngine;

/// <summary>
/// The icon of a rune: its picture by slot and grade, its grade and enhance level. An empty slot
/// shows the silhouette of the kind of rune it takes (UpdateDisplayAtSilhouettet).
/// </summary>
public class PortraitIconAsRune : PortraitIconBase
{
    [SerializeField] protected UILabel uiEnchantLabel;
    [SerializeField] protected UISprite uiSilhouetteSprite;

    protected override void ClearContent()
    {
        base.ClearContent();
        SetLabel(uiEnchantLabel, string.Empty, false);
        SetSprite(uiSilhouetteSprite, null, string.Empty);
        SetActive(uiSilhouetteSprite, false);
    }

    /// <summary>
    /// Shows an owned rune (an entry of another kind leaves the icon empty).
    /// </summary>
    public override void UpdateDisplay(InventoryDataBase data)
    {
        base.UpdateDisplay(data);

        InventoryRuneData rune = data as InventoryRuneData;
        if (rune == null)
        {
            curItem = null;
            dataID = Global.INVALID_VALUE;
            return;
        }

        RuneTable table = rune.data != null ? rune.data : RuneTableManager.GetData(rune.dataId);
        ShowRune(table);
        UpdateDisplayAtEnchant(rune.enchantCount);
    }

    /// <summary>
    /// Shows a rune of the table, not owned.
    /// </summary>
    public void UpdateDisplay(RuneTable table)
    {
        ClearContent();
        if (table == null)
            return;

        dataID = table.runeId;
        ShowRune(table);
    }

    /// <summary>
    /// Shows the enhance level ("+n"); 0 or less shows none.
    /// </summary>
    public void UpdateDisplayAtEnchant(int enchantCount)
    {
        EnsureMarkInitialized();
        bool isShow = enchantCount > 0;
        SetLabel(uiEnchantLabel, isShow ? string.Format(StringTableManager.GetString(UIText.IconEnchant), enchantCount) : string.Empty, isShow);
    }

    /// <summary>
    /// An empty slot: no rune, the silhouette of the kind of rune the slot takes.
    /// </summary>
    public void UpdateDisplayAtSilhouettet(RuneCategory category)
    {
        EnsureMarkInitialized();
        ClearContent();
        UpdateDisplayAtImpossible(false);
        SetActive(uiSilhouetteSprite, true);
        SetSprite(uiSilhouetteSprite, AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), "Rune_Silhouette_" + category);
    }

    private void ShowRune(RuneTable table)
    {
        if (table == null)
            return;

        SetSprite(uiIconSprite, AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), "Icon_Rune_" + (RuneCategory)table.runeSlot + "_" + table.runeGrade);
        UpdateDisplayAtGrade(table.runeGrade);
    }
}
