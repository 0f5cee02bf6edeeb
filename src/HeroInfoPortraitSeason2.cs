using UnityEngine;

/// <summary>
/// The hero's portrait in the season 2 hero menu: name, title, level, grade and combat power, the
/// hero's 3D model (an owned hero) or its illustration (a hero known only by its creature data),
/// and the arrows the menu uses to step to the previous or next hero. The menu places it under its
/// own portrait anchor and shows or hides it; the back key belongs to the menu.
/// </summary>
public class HeroInfoPortraitSeason2 : WindowGUI
{
    public UIButton uiLeftIndexButton;
    public UIButton uiRightIndexButton;

    [SerializeField]
    private UILabel uiNameLabel;
    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiLevelLabel;
    [SerializeField]
    private UILabel uiGradeLabel;
    [SerializeField]
    private UILabel uiCombatPowerLabel;
    [SerializeField]
    private HeroInfoCreature3D uiCreature3D;
    [SerializeField]
    private UISprite uiIllustSprite;

    private InventoryCreatureData invenCreatureData;
    private CreatureData creatureData;

    protected override void OnEnable()
    {
        // The model may have been put on another screen's stand meanwhile: it is taken back.
        if (invenCreatureData != null)
        {
            uiCreature3D.UpdateDisplay(invenCreatureData);
            uiCreature3D.SetVisibleCreature(true);
        }
    }

    protected override void OnDisable()
    {
        if (uiCreature3D != null)
            uiCreature3D.SetVisibleCreature(false);
    }

    public void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        creatureData = item != null ? item.data : null;

        ShowTexts();
        if (item == null)
        {
            uiCreature3D.UpdateDisplay(null);
            uiIllustSprite.gameObject.SetActive(false);
            return;
        }

        uiLevelLabel.text = string.Format(StringTableManager.GetString(UIText.HeroLevelMax), item.level, item.maxLevel);
        uiGradeLabel.text = string.Format(StringTableManager.GetString(UIText.HeroGrade), item.grade);
        uiCombatPowerLabel.gameObject.SetActive(true);
        uiCombatPowerLabel.text = string.Format(StringTableManager.GetString(UIText.HeroCombatPower), GameRule.GetCombatPower(item, false));

        uiIllustSprite.gameObject.SetActive(false);
        uiCreature3D.gameObject.SetActive(true);
        uiCreature3D.UpdateDisplay(item);
        uiCreature3D.SetVisibleCreature(gameObject.activeInHierarchy);
    }

    /// <summary>
    /// A hero the player does not own has no model kept: its illustration is shown, at level 1 of
    /// the grade its id carries.
    /// </summary>
    public void UpdateDisplay(CreatureData item, CostumeData costume, SoulGearTable[] soulGears)
    {
        invenCreatureData = null;
        creatureData = item;

        ShowTexts();
        uiCreature3D.UpdateDisplay(null);
        uiCreature3D.gameObject.SetActive(false);
        uiCombatPowerLabel.gameObject.SetActive(false);

        if (item == null)
        {
            uiIllustSprite.gameObject.SetActive(false);
            return;
        }

        uiLevelLabel.text = string.Format(StringTableManager.GetString(UIText.HeroLevel), 1);
        uiGradeLabel.text = string.Format(StringTableManager.GetString(UIText.HeroGrade), GameRule.GetCreatureNumbering(item.creatureId).grade);

        uiIllustSprite.gameObject.SetActive(true);
        uiIllustSprite.spriteName = GameRule.GetCreatureIllustSpriteName(item.creatureIcon, CreatureIllustType.IllustMini);
    }

    private void ShowTexts()
    {
        uiNameLabel.text = creatureData != null ? creatureData.name : string.Empty;
        uiTitleLabel.text = creatureData != null ? creatureData.title : string.Empty;
        if (creatureData == null)
        {
            uiLevelLabel.text = string.Empty;
            uiGradeLabel.text = string.Empty;
            uiCombatPowerLabel.text = string.Empty;
        }
    }
}
