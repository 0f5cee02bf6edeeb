using UnityEngine;

/// <summary>
/// One row of the arena team list: a hero and the partner it goes to battle with this week
/// (ArenaTeamListManager.GetPair), each as a portrait (the player's own hero, or the table's hero
/// shown as not available), the value the list is sorted by (the pair's combat power or grades
/// added up) and, when the pair is in the team, its number there. The window hooks the two
/// portraits' touches (GetPairPortrait). The portraits are copies of the hero icon prefab
/// (WidgetGUIPrefabs.playerInvenIconPrefab) made under their anchors the first time the row needs
/// them, so every copy of the row has its own.
/// </summary>
public class CreaturePairElement : MonoBehaviour
{
    public const int PairCount = 2;

    /// <summary>
    /// Where the first hero's (0) and the partner's (1) portraits go.
    /// </summary>
    [SerializeField]
    private Transform[] uiPairPortraitParents;
    [SerializeField]
    private UILabel uiSortValueLabel;
    [SerializeField]
    private GameObject uiSelectMark;
    [SerializeField]
    private UILabel uiSelectNumberLabel;

    /// <summary>
    /// The index of the list entry the row shows now (the list reuses its rows).
    /// </summary>
    [System.NonSerialized]
    public int portraitIndex = -1;

    private PortraitIconAsPlayerInven[] pairPortraits;
    private InventoryCreatureShowData showData;
    private InventoryCreatureSortType sortType = InventoryCreatureSortType.PairGradeSum;

    /// <summary>
    /// The portrait of the pair's first hero (0) or of its partner (1).
    /// </summary>
    public PortraitIconAsPlayerInven GetPairPortrait(int index)
    {
        if (index < 0 || index >= PairCount)
            return null;

        if (pairPortraits == null)
            pairPortraits = new PortraitIconAsPlayerInven[PairCount];
        if (pairPortraits[index] == null)
            pairPortraits[index] = CreatePortrait(index);
        return pairPortraits[index];
    }

    private PortraitIconAsPlayerInven CreatePortrait(int index)
    {
        WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        if (prefabs == null || prefabs.playerInvenIconPrefab == null)
            return null;

        Transform parent = (uiPairPortraitParents != null && index < uiPairPortraitParents.Length && uiPairPortraitParents[index] != null)
            ? uiPairPortraitParents[index] : transform;
        PortraitIconAsPlayerInven portrait = Object.Instantiate(prefabs.playerInvenIconPrefab) as PortraitIconAsPlayerInven;
        UtilFunc.SetTransform(portrait.gameObject, parent, prefabs.playerInvenIconPrefab.transform);
        portrait.transform.localPosition = Vector3.zero;

        // The copy draws inside the list's panel, as the hero menu's portrait does.
        UIPanel panel = portrait.GetComponent<UIPanel>();
        if (panel != null)
            Object.Destroy(panel);

        portrait.gameObject.SetActive(true);
        return portrait;
    }

    public void UpdateDisplay(InventoryCreatureShowData data)
    {
        showData = data;
        if (data == null || data.creatureData == null)
        {
            gameObject.SetActive(false);
            return;
        }

        ShowPortrait(GetPairPortrait(0), data.creatureData, data.invenCreatureData);

        int partnerId = ArenaTeamListManager.GetPair(data.creatureData.creatureId);
        CreatureData partnerData = Global.IsValidValue(partnerId) ? CreatureDataManager.GetDataAtDataId(partnerId) : null;
        InventoryCreatureData partner = Global.IsValidValue(partnerId) ? InventoryCreatureManager.instance.GetItemAsSameCreature(partnerId) : null;
        ShowPortrait(GetPairPortrait(1), partnerData, partner);

        ShowSortValue();
    }

    private static void ShowPortrait(PortraitIconAsPlayerInven portrait, CreatureData data, InventoryCreatureData owned)
    {
        if (portrait == null)
            return;

        if (data == null && owned == null)
        {
            portrait.gameObject.SetActive(false);
            return;
        }

        portrait.gameObject.SetActive(true);
        if (owned != null)
        {
            portrait.UpdateDisplay(owned);
            portrait.UpdateDisplayAtImpossible(false);
        }
        else
        {
            portrait.UpdateDisplay(data, 1);
            portrait.UpdateDisplayAtImpossible(true);
        }
    }

    /// <summary>
    /// The value shown follows the list's sort. refreshNow redraws it at once; otherwise it is
    /// drawn with the row's next UpdateDisplay.
    /// </summary>
    public void UpdateSortType(InventoryCreatureSortType type, bool refreshNow)
    {
        sortType = type;
        if (refreshNow)
            ShowSortValue();
    }

    private void ShowSortValue()
    {
        if (uiSortValueLabel == null)
            return;

        InventoryCreatureData first = showData != null ? showData.invenCreatureData : null;
        InventoryCreatureData partner = null;
        if (showData != null && showData.creatureData != null)
            partner = InventoryCreatureManager.instance.GetItemAsSameCreature(ArenaTeamListManager.GetPair(showData.creatureData.creatureId));

        switch (sortType)
        {
            case InventoryCreatureSortType.PairCombatPower:
            case InventoryCreatureSortType.Power:
                int power = (first != null ? GameRule.GetCombatPower(first, false) : 0) + (partner != null ? GameRule.GetCombatPower(partner, false) : 0);
                uiSortValueLabel.gameObject.SetActive(true);
                uiSortValueLabel.text = string.Format(StringTableManager.GetString(UIText.HeroCombatPower), power);
                break;
            case InventoryCreatureSortType.PairGradeSum:
            case InventoryCreatureSortType.Grade:
                int grades = (first != null ? first.grade : 0) + (partner != null ? partner.grade : 0);
                uiSortValueLabel.gameObject.SetActive(true);
                uiSortValueLabel.text = string.Format(StringTableManager.GetString(UIText.PairGradeSum), grades);
                break;
            default:
                uiSortValueLabel.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The pair's number in the team (from 1); -1 when it is not in the team.
    /// </summary>
    public void SetSelect(int selectIndex)
    {
        bool selected = selectIndex > 0;
        if (uiSelectMark != null)
            uiSelectMark.SetActive(selected);
        if (uiSelectNumberLabel != null)
        {
            uiSelectNumberLabel.gameObject.SetActive(selected);
            uiSelectNumberLabel.text = selected ? selectIndex.ToString() : string.Empty;
        }

        for (int i = 0; i < PairCount; i++)
        {
            PortraitIconAsPlayerInven portrait = GetPairPortrait(i);
            if (portrait != null && portrait.gameObject.activeSelf)
                portrait.UpdateDisplayAtSelectWithNumber(selected, true, selected ? selectIndex : 0);
        }
    }

    /// <summary>
    /// Lets the portraits drop their illustrations (the list leaves the screen).
    /// </summary>
    public void ClearIllust()
    {
        if (pairPortraits == null)
            return;

        for (int i = 0; i < pairPortraits.Length; i++)
        {
            if (pairPortraits[i] != null)
                pairPortraits[i].ClearIllust();
        }
    }
}
