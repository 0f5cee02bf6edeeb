using UnityEngine;

/// <summary>
/// The mercenary tab of the expedition window: the hero the player lends to friends
/// (ExpeditionManager.mercenaryCreature, from GET_HIRED_SOLDIER_DECK) with its level and how many
/// pieces of its saved equipment deck it wears, or that no hero is lent.
/// </summary>
public class ExpeditionMercenaryGUI : WindowGUI
{
    [SerializeField]
    private UILabel uiMercenaryLabel;
    [SerializeField]
    private UILabel uiEquipmentCount;

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        InventoryCreatureData mercenary = ExpeditionManager.instance.mercenaryCreature;
        uiMercenaryLabel.text = mercenary != null
            ? string.Format(StringTableManager.GetString(UIText.MercenaryOwner), mercenary.name, mercenary.level)
            : StringTableManager.GetString(UIText.MercenaryNone);
        uiEquipmentCount.text = ExpeditionManager.instance.mercenaryEquipments.Count.ToString();
        uiEquipmentCount.gameObject.SetActive(mercenary != null);
        return result;
    }
}
