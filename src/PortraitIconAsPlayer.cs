using System;
using UnityEngine;

/// <summary>
/// The icon of a hero: owned (UpdateDisplay with its InventoryCreatureData: picture, name, grade
/// and level) or only of the table (UpdateDisplay with its CreatureData, not owned). Beside the
/// hero it shows how many of its genes the player has collected, and the marks the lists ask for:
/// a buff event running for it, a daily reward to take, its dimension HP.
/// Which texts show is a view the lists choose (the level view of the inventory, the name group,
/// the stats) and the icon keeps it across the heroes it shows; as it is serialized, a view set on
/// the shared prefab is taken by the icons made from it.
/// </summary>
public class PortraitIconAsPlayer : PortraitIconBase
{
    [SerializeField] protected GameObject uiGeneObject;
    [SerializeField] protected UILabel uiGeneLabel;
    [SerializeField] protected GameObject uiNotExistObject;
    [SerializeField] protected GameObject uiBuffEventObject;
    [SerializeField] protected GameObject uiDailyRewardObject;
    [SerializeField] protected UILabel uiDimensionHpLabel;

    /// <summary>
    /// The level view: the level shows (the inventory's view) or not.
    /// </summary>
    [SerializeField] private bool isInvenMode = true;
    [SerializeField] private bool isShowNameGroup = true;
    [SerializeField] private bool isHideStat;
    [SerializeField] private bool isShowDimensionStat;

    /// <summary>
    /// The owned hero shown; null for a hero of the table only.
    /// </summary>
    [NonSerialized]
    public InventoryCreatureData invenCreatureData;

    /// <summary>
    /// The hero of the table shown (owned or not).
    /// </summary>
    [NonSerialized]
    public CreatureData creatureData;

    #region Display
    protected override void InitMarks()
    {
        base.InitMarks();
        SetActive(uiNotExistObject, false);
        SetActive(uiBuffEventObject, false);
        SetActive(uiDailyRewardObject, false);
    }

    protected override void ClearContent()
    {
        base.ClearContent();

        invenCreatureData = null;
        creatureData = null;
        SetActive(uiGeneObject, false);
        SetLabel(uiGeneLabel, string.Empty, false);
        SetLabel(uiDimensionHpLabel, string.Empty, false);
    }

    /// <summary>
    /// Shows an owned hero (an entry of another kind leaves the icon empty).
    /// </summary>
    public override void UpdateDisplay(InventoryDataBase data)
    {
        base.UpdateDisplay(data);

        InventoryCreatureData creature = data as InventoryCreatureData;
        if (creature == null)
        {
            curItem = null;
            dataID = Global.INVALID_VALUE;
            return;
        }

        invenCreatureData = creature;
        creatureData = creature.data;
        if (creatureData == null)
            creatureData = CreatureDataManager.GetData(creature.dataId);

        ShowCreature(creatureData, AtlasType.PlayerIcon);
        UpdateDisplayAtGrade(creature.grade);
        UpdateDisplayAtLevel(creature.level);
        UpdateGene(creature.dataId);
        UpdateDimensionHp();
        ApplyView();
    }

    /// <summary>
    /// Shows a hero of the table at a level (not owned): no grade, with its genes.
    /// </summary>
    public override void UpdateDisplay(CreatureData creatureData, int level)
    {
        base.UpdateDisplay(creatureData, level);
        if (creatureData == null)
            return;

        this.creatureData = creatureData;
        UpdateGene(creatureData.creatureId);
        ApplyView();
    }

    /// <summary>
    /// Shows the hero of a creature id; an invalid id is the merchant, who has no creature data
    /// (a nightmare dungeon's NPC).
    /// </summary>
    public void UpdateDisplayWithCreatureID(int creatureID)
    {
        EnsureMarkInitialized();
        if (Global.IsValidValue(creatureID))
        {
            UpdateDisplay(CreatureDataManager.GetData(creatureID), 1);
            return;
        }

        ClearContent();
        dataID = creatureID;
        SetSprite(uiIconSprite, AtlasManager.GetAtlasSelf(AtlasType.PlayerIcon), "Icon_Merchant");
        SetLabel(uiNameLabel, StringTableManager.GetString(UIText.IconMerchant), true);
        ApplyView();
    }

    /// <summary>
    /// Whether the player owns the hero shown; one not owned is covered.
    /// </summary>
    public void UpdateDisplayAtExist(bool isExist)
    {
        EnsureMarkInitialized();
        this.isExist = isExist;
        SetActive(uiNotExistObject, isExist == false);
    }

    /// <summary>
    /// The level view (true: the level shows, as in the inventory).
    /// </summary>
    public void UpdateDisplayAtInvenMode(bool isInvenMode)
    {
        EnsureMarkInitialized();
        this.isInvenMode = isInvenMode;
        ApplyView();
    }

    public void UpdateDisplayAtNameGroup(bool isShow)
    {
        EnsureMarkInitialized();
        isShowNameGroup = isShow;
        ApplyView();
    }

    /// <summary>
    /// Hides (true) or shows again the stats: grade and level.
    /// </summary>
    public void HideStatOnOff(bool isHide)
    {
        EnsureMarkInitialized();
        isHideStat = isHide;
        ApplyView();
    }

    /// <summary>
    /// Shows the hero's HP left in the dimension dungeon.
    /// </summary>
    public void UpdateDimensionStat(bool isShow)
    {
        EnsureMarkInitialized();
        isShowDimensionStat = isShow;
        UpdateDimensionHp();
    }

    /// <summary>
    /// Hides the gene count (the player owns the hero, so its genes do not matter here).
    /// </summary>
    public void HideGene()
    {
        EnsureMarkInitialized();
        SetActive(uiGeneObject, false);
        SetLabel(uiGeneLabel, string.Empty, false);
    }

    public void UpdateBuffEventIcon(bool isShow)
    {
        EnsureMarkInitialized();
        SetActive(uiBuffEventObject, isShow);
    }

    public void UpdateDailyRewardEffect(bool isShow)
    {
        EnsureMarkInitialized();
        SetActive(uiDailyRewardObject, isShow);
    }

    /// <summary>
    /// The genes of the hero collected of those needed ("have/need"); a hero without genes in
    /// the table shows none.
    /// </summary>
    private void UpdateGene(int creatureId)
    {
        GeneData gene = GeneDataManager.instance.GetGeneData(creatureId);
        if (gene == null)
        {
            HideGene();
            return;
        }

        SetActive(uiGeneObject, true);
        SetLabel(uiGeneLabel, string.Format(StringTableManager.GetString(UIText.IconGeneCount), gene.haveCount, gene.needCount), true);
    }

    private void UpdateDimensionHp()
    {
        bool isShow = isShowDimensionStat && invenCreatureData != null && Global.IsValidValue(invenCreatureData.dimensionHp);
        SetLabel(uiDimensionHpLabel, isShow ? string.Format(StringTableManager.GetString(UIText.IconDimensionHp), invenCreatureData.dimensionHp) : string.Empty, isShow);
    }

    /// <summary>
    /// Shows the texts that have something to say and that the view asks for.
    /// </summary>
    private void ApplyView()
    {
        ShowIfFilled(uiNameLabel, isShowNameGroup);
        ShowIfFilled(uiLevelLabel, isInvenMode && isHideStat == false);
        ShowIfFilled(uiGradeLabel, isHideStat == false);
    }

    private static void ShowIfFilled(UILabel label, bool isShow)
    {
        if (label != null)
            SetActive(label, isShow && string.IsNullOrEmpty(label.text) == false);
    }
    #endregion
}
