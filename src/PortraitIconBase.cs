using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The icon of one thing the player owns or is shown (a hero, a monster, a piece of equipment, a
/// rune, an item): its picture, name, grade, level and count, with the marks the lists put on it
/// (selected, with the order of the selection; not usable). The kinds of icon derive from it and
/// fill it from their own data; curItem is the store entry shown (null for a thing the player does
/// not own) and dataID the table id of what is shown.
/// A touch raises OnSelectPortraitEvent, a press held for LongTabTime raises
/// OnLongTabPortraitEvent instead. Every widget may be missing (an icon nested deep in another
/// prefab has none wired), so each is checked before use.
/// The marks start hidden, as the prefab keeps them: the first call (or the icon's waking) hides
/// them once, and as that is remembered with the icon, copies of a prefab set up already keep
/// what was set on it.
/// </summary>
public abstract class PortraitIconBase : MonoBehaviour
{
    public delegate void OnSelectPortraitHandler(PortraitIconBase item);

    public event OnSelectPortraitHandler OnSelectPortraitEvent;
    public event OnSelectPortraitHandler OnLongTabPortraitEvent;

    /// <summary>
    /// How long a press lasts before it counts as a long touch, in seconds.
    /// </summary>
    public const float LongTabTime = 0.5f;

    [SerializeField] protected UISprite uiIconSprite;
    [SerializeField] protected UISprite uiFrameSprite;
    [SerializeField] protected UILabel uiNameLabel;
    [SerializeField] protected UILabel uiGradeLabel;
    [SerializeField] protected UILabel uiLevelLabel;
    [SerializeField] protected UILabel uiCountLabel;
    [SerializeField] protected GameObject uiSelectObject;
    [SerializeField] protected UILabel uiSelectNumberLabel;
    [SerializeField] protected GameObject uiImpossibleObject;

    /// <summary>
    /// The store entry shown; null for an empty icon or a thing the player does not own.
    /// </summary>
    [NonSerialized]
    public InventoryDataBase curItem;

    /// <summary>
    /// The table id of what is shown; -1 for an empty icon.
    /// </summary>
    public int dataID = Global.INVALID_VALUE;

    /// <summary>
    /// False when the icon shows a thing the player does not own (UpdateDisplayAtExist).
    /// </summary>
    public bool isExist = true;

    /// <summary>
    /// The place in its list the icon stands for (set by the lists that reuse their icons).
    /// </summary>
    public int portraitIndex = Global.INVALID_VALUE;

    /// <summary>
    /// False after BoxColliderOnOFF(false): touches are then ignored.
    /// </summary>
    [SerializeField] private bool isTouchEnable = true;

    /// <summary>
    /// True once the marks were hidden for the first time (InitMarks).
    /// </summary>
    [SerializeField] private bool isMarkInitialized;

    private Coroutine longTabRoutine;
    private bool isLongTabDone;

    protected virtual void Awake()
    {
        EnsureMarkInitialized();
    }

    /// <summary>
    /// Hides the marks the first time the icon is used or wakes.
    /// </summary>
    protected void EnsureMarkInitialized()
    {
        if (isMarkInitialized)
            return;

        isMarkInitialized = true;
        InitMarks();
    }

    /// <summary>
    /// Hides every mark; each kind of icon hides its own marks too.
    /// </summary>
    protected virtual void InitMarks()
    {
        SetActive(uiSelectObject, false);
        SetLabel(uiSelectNumberLabel, string.Empty, false);
        SetActive(uiImpossibleObject, false);
    }

    #region Display
    /// <summary>
    /// Shows nothing: no picture, no texts, no marks.
    /// </summary>
    public virtual void UpdateDisplay()
    {
        EnsureMarkInitialized();
        ClearContent();
        UpdateDisplayAtSelect(false);
        UpdateDisplayAtImpossible(false);
    }

    /// <summary>
    /// Shows a store entry; each kind of icon shows its own kind of entry (an entry of another
    /// kind, or none, leaves the icon without content). The marks stay as they are: the lists set
    /// them after the content.
    /// </summary>
    public virtual void UpdateDisplay(InventoryDataBase data)
    {
        EnsureMarkInitialized();
        ClearContent();
        if (data == null)
            return;

        curItem = data;
        dataID = data.dataId;
    }

    /// <summary>
    /// Shows a creature of the table at a level, not owned (curItem null): its picture, name and
    /// level.
    /// </summary>
    public virtual void UpdateDisplay(CreatureData creatureData, int level)
    {
        EnsureMarkInitialized();
        ClearContent();
        if (creatureData == null)
            return;

        dataID = creatureData.creatureId;
        ShowCreature(creatureData, AtlasType.PlayerIcon);
        UpdateDisplayAtLevel(level);
    }

    /// <summary>
    /// Takes the content away (data, picture and texts); the marks stay.
    /// </summary>
    protected virtual void ClearContent()
    {
        EnsureMarkInitialized();
        curItem = null;
        dataID = Global.INVALID_VALUE;

        SetSprite(uiIconSprite, null, string.Empty);
        SetSprite(uiFrameSprite, null, string.Empty);
        SetLabel(uiNameLabel, string.Empty, false);
        SetLabel(uiGradeLabel, string.Empty, false);
        SetLabel(uiLevelLabel, string.Empty, false);
        SetLabel(uiCountLabel, string.Empty, false);
    }

    /// <summary>
    /// Shows the level ("Lv.n"); a negative level hides it.
    /// </summary>
    public virtual void UpdateDisplayAtLevel(int level)
    {
        EnsureMarkInitialized();
        bool isShow = Global.IsValidValue(level);
        SetLabel(uiLevelLabel, isShow ? string.Format(StringTableManager.GetString(UIText.IconLevel), level) : string.Empty, isShow);
    }

    /// <summary>
    /// Shows the grade (and the frame of that grade); a negative grade hides it.
    /// </summary>
    public virtual void UpdateDisplayAtGrade(int grade)
    {
        EnsureMarkInitialized();
        bool isShow = Global.IsValidValue(grade);
        SetLabel(uiGradeLabel, isShow ? string.Format(StringTableManager.GetString(UIText.IconGrade), grade) : string.Empty, isShow);
        if (isShow)
            SetSprite(uiFrameSprite, AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), "Frame_Grade_" + grade);
        else
            SetSprite(uiFrameSprite, null, string.Empty);
    }

    /// <summary>
    /// Shows how many ("x n"); with isShow false, or a negative count, the count is hidden.
    /// </summary>
    public virtual void UpdateDisplayAtCount(int count, bool isShow = true)
    {
        EnsureMarkInitialized();
        isShow = isShow && Global.IsValidValue(count);
        SetLabel(uiCountLabel, isShow ? string.Format(StringTableManager.GetString(UIText.IconCount), count) : string.Empty, isShow);
    }

    /// <summary>
    /// A count written out by the caller (e.g. with the currency's name); empty hides it.
    /// </summary>
    public void UpdateDisplayAtCountText(string text)
    {
        EnsureMarkInitialized();
        SetLabel(uiCountLabel, text, string.IsNullOrEmpty(text) == false);
    }

    /// <summary>
    /// Shows or hides the name (a name only shows when there is one).
    /// </summary>
    public void UpdateDisplayAtName(bool isShow)
    {
        EnsureMarkInitialized();
        if (uiNameLabel != null)
            SetActive(uiNameLabel, isShow && string.IsNullOrEmpty(uiNameLabel.text) == false);
    }

    /// <summary>
    /// Marks the icon selected or not (without an order number).
    /// </summary>
    public virtual void UpdateDisplayAtSelect(bool isSelect)
    {
        EnsureMarkInitialized();
        if (uiSelectObject != null)
            uiSelectObject.SetActive(isSelect);
        SetLabel(uiSelectNumberLabel, string.Empty, false);
    }

    /// <summary>
    /// Marks the icon selected with its place in the selection (number from 1; 0 shows no number).
    /// isNumberOnly shows the number alone, without the selection frame (the small icons of the
    /// team lines have no room for it).
    /// </summary>
    public virtual void UpdateDisplayAtSelectWithNumber(bool isSelect, bool isNumberOnly, int number)
    {
        EnsureMarkInitialized();
        if (uiSelectObject != null)
            uiSelectObject.SetActive(isSelect && isNumberOnly == false);

        bool isShowNumber = isSelect && number > 0;
        SetLabel(uiSelectNumberLabel, isShowNumber ? string.Format(StringTableManager.GetString(UIText.StatInteger), number) : string.Empty, isShowNumber);
    }

    /// <summary>
    /// Covers the icon as not usable here (a hero that cannot join, a slot that takes nothing).
    /// </summary>
    public virtual void UpdateDisplayAtImpossible(bool isImpossible)
    {
        EnsureMarkInitialized();
        if (uiImpossibleObject != null)
            uiImpossibleObject.SetActive(isImpossible);
    }

    /// <summary>
    /// Takes touches (true) or lets them pass (false), as the icon's collider does.
    /// </summary>
    public void BoxColliderOnOFF(bool isOn)
    {
        isTouchEnable = isOn;
        if (isOn == false)
            StopLongTab();
    }

    /// <summary>
    /// The picture, name and grade frame of a creature of the table, from the icon atlas of its
    /// kind.
    /// </summary>
    protected void ShowCreature(CreatureData creatureData, AtlasType atlasType)
    {
        if (creatureData == null)
            return;

        SetSprite(uiIconSprite, AtlasManager.GetAtlasAsCreatureIcon(atlasType, creatureData.creatureIcon), creatureData.creatureIcon);
        SetLabel(uiNameLabel, creatureData.name, true);
    }
    #endregion

    #region Touch
    private void OnClick()
    {
        if (isLongTabDone)
        {
            // The release that ends a long touch is not a touch of its own.
            isLongTabDone = false;
            return;
        }

        if (isTouchEnable == false)
            return;

        if (OnSelectPortraitEvent != null)
            OnSelectPortraitEvent(this);
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            isLongTabDone = false;
            StopLongTab();
            if (isTouchEnable && gameObject.activeInHierarchy)
                longTabRoutine = StartCoroutine(WaitLongTab());
        }
        else
        {
            StopLongTab();
        }
    }

    private IEnumerator WaitLongTab()
    {
        yield return new WaitForSeconds(LongTabTime);

        longTabRoutine = null;
        isLongTabDone = true;
        if (OnLongTabPortraitEvent != null)
            OnLongTabPortraitEvent(this);
    }

    private void StopLongTab()
    {
        if (longTabRoutine != null)
        {
            StopCoroutine(longTabRoutine);
            longTabRoutine = null;
        }
    }

    private void OnDisable()
    {
        StopLongTab();
        isLongTabDone = false;
    }
    #endregion

    #region Widgets
    protected static void SetLabel(UILabel label, string text, bool isShow)
    {
        if (label == null)
            return;

        label.text = text;
        if (label.gameObject.activeSelf != isShow)
            label.gameObject.SetActive(isShow);
    }

    protected static void SetSprite(UISprite sprite, UIAtlas atlas, string spriteName)
    {
        if (sprite == null)
            return;

        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
    }

    protected static void SetActive(GameObject go, bool isActive)
    {
        if (go != null && go.activeSelf != isActive)
            go.SetActive(isActive);
    }

    protected static void SetActive(Component widget, bool isActive)
    {
        if (widget != null)
            SetActive(widget.gameObject, isActive);
    }
    #endregion
}
