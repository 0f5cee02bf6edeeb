using UnityEngine;

/// <summary>
/// The tooltip of a team member's partners (the attack team's friendly info): the hero's name and
/// its three partner slots, each with the partner hero (IntimacyDataManager) and whether the slot
/// is open at the hero's grade and level (LearnSkillTableManager). A slot without a partner is
/// hidden. The widgets a prefab does not have are left out.
/// </summary>
public class HeroInfoDetailFriendly : MonoBehaviour
{
    public const int FriendlySlotCount = 3;

    [SerializeField]
    private UILabel uiNameLabel;
    [SerializeField]
    private UILabel[] uiPartnerLabels;

    public void UpdateDisplay(InventoryCreatureData invenData, CreatureData data)
    {
        if (uiNameLabel != null)
            uiNameLabel.text = data != null ? data.name : string.Empty;

        if (uiPartnerLabels == null)
            return;

        for (int i = 0; i < uiPartnerLabels.Length; i++)
        {
            UILabel label = uiPartnerLabels[i];
            if (label == null)
                continue;

            int partnerId = (data != null && i < FriendlySlotCount) ? IntimacyDataManager.GetCreatureIDAtIndex(data.creatureId, i) : Global.INVALID_VALUE;
            CreatureData partner = Global.IsValidValue(partnerId) ? CreatureDataManager.GetData(partnerId) : null;
            label.gameObject.SetActive(partner != null);
            if (partner == null)
                continue;

            bool isOpen = invenData != null && LearnSkillTableManager.instance.IsEnableFriendlyHero(i, invenData.grade, invenData.level);
            label.text = string.Format(StringTableManager.GetString(isOpen ? UIText.FriendlyPartnerOpen : UIText.FriendlyPartnerLocked), partner.name);
        }
    }
}
