/*
 * Keeps the bar in step with item changes. OnEnable subscribes to three EventGenerator events and
 * redraws at once, and OnDisable unsubscribes. UpdateDisplay fills the material slots in material
 * table order, hides the slots left over, then shows the alchemy item of the grade if the item
 * table has it. Every handler redraws at the grade shown last.
 */
using UnityEngine;

/// <summary>
/// The materials bar of the equipment menu: the smelt materials and option change stones held
/// (the items of the material table, with their icons and counts) and the alchemy points of the
/// grade shown. It follows the item changes while it shows.
/// </summary>
public class SmeltMaterialDisplayGUI : MonoBehaviour
{
    /// <summary>
    /// Icons and labels pair by index; the label count sets how many slots there are, so a label
    /// past the last icon shows without one.
    /// </summary>
    [SerializeField] private UISprite[] uiMaterialIcons;
    [SerializeField] private UILabel[] uiMaterialLabels;
    [SerializeField] private UISprite uiAlchemyIcon;
    [SerializeField] private UILabel uiAlchemyLabel;

    /// <summary>
    /// Remembered so that event redraws keep the last grade; it is 1 until UpdateDisplay is first
    /// called.
    /// </summary>
    private int currentGrade = 1;

    private void OnEnable()
    {
        EventGenerator.instance.OnItemInventory += OnItemInventory;
        EventGenerator.instance.OnUpdateItem += OnUpdateItem;
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
        // Redraws on enable, so counts that changed while hidden show.
        UpdateDisplay(currentGrade);
    }

    private void OnDisable()
    {
        // Unsubscribing is skipped when no EventGenerator instance is left.
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnItemInventory -= OnItemInventory;
            EventGenerator.instance.OnUpdateItem -= OnUpdateItem;
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
        }
    }

    /// <summary>
    /// Shows the materials held and the alchemy points of the grade.
    /// </summary>
    public void UpdateDisplay(int grade)
    {
        currentGrade = grade;

        int slot = 0;
        // With 5 rows and 4 labels, rows 1 to 4 show and row 5 is dropped; with 3 rows, slot 4 is
        // hidden below.
        foreach (GameRule.MaterialItemTable row in GameRule.materialItemTable)
        {
            if (slot >= uiMaterialLabels.Length)
            {
                break;
            }
            ShowItem(uiMaterialIcons.Length > slot ? uiMaterialIcons[slot] : null, uiMaterialLabels[slot], row.itemId);
            slot++;
        }
        // Goes on from the first slot no row filled.
        for (; slot < uiMaterialLabels.Length; slot++)
        {
            uiMaterialLabels[slot].gameObject.SetActive(false);
            if (slot < uiMaterialIcons.Length)
            {
                uiMaterialIcons[slot].gameObject.SetActive(false);
            }
        }

        int alchemyItemId = ItemManager.instance.GetAlchemyItemID(grade);
        // An id the item table lacks hides both the alchemy label and its icon.
        bool hasAlchemy = ItemManager.GetItem(alchemyItemId) != null;
        uiAlchemyLabel.gameObject.SetActive(hasAlchemy);
        uiAlchemyIcon.gameObject.SetActive(hasAlchemy);
        if (hasAlchemy)
        {
            ShowItem(uiAlchemyIcon, uiAlchemyLabel, alchemyItemId);
        }
    }

    private static void ShowItem(UISprite icon, UILabel label, int itemId)
    {
        // A null item still shows its inventory count, with an empty name and a blank sprite.
        Item item = ItemManager.GetItem(itemId);
        label.gameObject.SetActive(true);
        label.text = string.Format(StringTableManager.GetString(UIText.EquipMaterialCountFormat),
            item != null ? item.name : string.Empty, InventoryItemManager.instance.GetItemCount(itemId));
        if (icon != null)
        {
            icon.gameObject.SetActive(true);
            icon.spriteName = item != null ? item.icon : string.Empty;
        }
    }

    private void OnItemInventory(ItemInventoryEventType invenEvent, int itemID, InventoryItemData itemData)
    {
        UpdateDisplay(currentGrade);
    }

    private void OnUpdateItem(int itemID)
    {
        UpdateDisplay(currentGrade);
    }

    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        // Only these three events redraw; other equip events leave the bar as it is.
        if (invenEvent == EquipInventoryEventType.SmeltMaterialMix || invenEvent == EquipInventoryEventType.SmeltMaterialDismantle
            || invenEvent == EquipInventoryEventType.DisAssembly)
        {
            UpdateDisplay(currentGrade);
        }
    }
}
