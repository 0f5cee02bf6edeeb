using UnityEngine;

/// <summary>
/// One row of a compact hero list (InventoryCreatureSmallComponent): a hero with its level and
/// combat power, the lord it belongs to (for a mercenary), a mark when it is selected and the buff
/// event icon when an event of the dungeon's region favours it. A touch asks to select it (or to
/// drop it when it is selected): OnSelectItem gives the row's id and the selection asked for; the
/// list decides and redraws the row.
/// </summary>
public class InventoryCreatureSmallItem : MonoBehaviour
{
    public delegate void DelegateSelectItem(long instanceID, bool isSelect);
    public event DelegateSelectItem OnSelectItem;

    [SerializeField]
    private UIButton uiSelectButton;
    [SerializeField]
    private UILabel uiHeroNameLabel;
    [SerializeField]
    private UILabel uiHeroLevelLabel;
    [SerializeField]
    private UILabel uiCombatPowerLabel;
    [SerializeField]
    private UILabel uiOwnerLabel;
    [SerializeField]
    private GameObject uiSelectMark;
    [SerializeField]
    private GameObject uiBuffEventIcon;

    /// <summary>
    /// The index of the list entry the row shows now (the list reuses its rows).
    /// </summary>
    [System.NonSerialized]
    public int portraitIndex = -1;

    private long itemID = -1;
    private InventoryCreatureData creature;
    private bool isSelected;

    private void Awake()
    {
        UIEventListener.Get(touchObject).onClick += OnSelectButton;
    }

    private void OnDestroy()
    {
        UIEventListener listener = touchObject.GetComponent<UIEventListener>();
        if (listener != null)
            listener.onClick -= OnSelectButton;
    }

    /// <summary>
    /// The row takes touches on its select button, or on itself when it has none.
    /// </summary>
    private GameObject touchObject
    {
        get { return uiSelectButton != null ? uiSelectButton.gameObject : gameObject; }
    }

    /// <summary>
    /// Shows a hero under the row's id (what OnSelectItem reports); ownerName is empty for the
    /// player's own hero.
    /// </summary>
    public void UpdateDisplay(long id, InventoryCreatureData hero, string ownerName, int ownerLevel, bool selected)
    {
        itemID = id;
        creature = hero;

        uiHeroNameLabel.text = hero != null ? hero.name : string.Empty;
        uiHeroLevelLabel.text = hero != null ? string.Format(StringTableManager.GetString(UIText.HeroLevel), hero.level) : string.Empty;
        uiCombatPowerLabel.text = hero != null ? string.Format(StringTableManager.GetString(UIText.HeroCombatPower), GameRule.GetCombatPower(hero, false)) : string.Empty;

        bool hasOwner = string.IsNullOrEmpty(ownerName) == false;
        uiOwnerLabel.gameObject.SetActive(hasOwner);
        if (hasOwner)
            uiOwnerLabel.text = string.Format(StringTableManager.GetString(UIText.MercenaryOwner), ownerName, ownerLevel);

        SetSelect(selected);
    }

    public void SetSelect(bool selected)
    {
        isSelected = selected;
        uiSelectMark.SetActive(selected);
    }

    /// <summary>
    /// isShow false hides the icon; true shows it when a buff event of regionType favours the
    /// row's hero now.
    /// </summary>
    public void SetBuffEventIcon(bool isShow, RegionType regionType)
    {
        bool show = isShow && creature != null && EventManager.instance.GetCurrentBuffEvent(creature.numbering, regionType) != null;
        uiBuffEventIcon.SetActive(show);
    }

    private void OnSelectButton(GameObject go)
    {
        if (Global.IsInvalidValue(itemID) && creature == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (OnSelectItem != null)
            OnSelectItem(itemID, isSelected == false);
    }
}
