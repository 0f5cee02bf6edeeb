using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the hero menu's tabs that fit free pieces on the hero share (the equipment tab, the rune
/// tab): the hero shown (invenCreatureData) and the free pieces it may take (spareItems), listed a
/// page at a time on buttons, with a page label and page buttons that go round; tapping a free
/// piece, while the hero may be changed (canChange), sends it to the server (SendSpare). The tabs
/// tell what is free, how a piece reads and when the hero may be changed.
/// </summary>
public abstract class HeroInfoSpareTabBaseGUI<TSpare> : WindowGUI
{
    [SerializeField]
    protected UILabel uiTitleLabel;
    [SerializeField]
    protected UILabel uiHeroLabel;
    /// <summary>
    /// One page of the free pieces; tapping one fits it.
    /// </summary>
    [SerializeField]
    protected UIButton[] uiSpareButtons;
    [SerializeField]
    protected UIButton uiSparePrevButton;
    [SerializeField]
    protected UIButton uiSpareNextButton;
    [SerializeField]
    protected UILabel uiSparePageLabel;

    protected InventoryCreatureData invenCreatureData;
    protected readonly List<TSpare> spareItems = new List<TSpare>();
    protected int sparePage;

    /// <summary>
    /// Whether the hero shown may be changed (the player's own hero, not on a visit).
    /// </summary>
    protected abstract bool canChange { get; }

    /// <summary>
    /// Shows the tab again as things stand.
    /// </summary>
    protected abstract void Refresh();

    /// <summary>
    /// The text of a free piece on its button.
    /// </summary>
    protected abstract string GetSpareText(TSpare spare);

    /// <summary>
    /// Asks the server to fit the free piece on the hero.
    /// </summary>
    protected abstract void SendSpare(TSpare spare);

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < uiSpareButtons.Length; i++)
            UIEventListener.Get(uiSpareButtons[i].gameObject).onClick += OnSpareButton;
        UIEventListener.Get(uiSparePrevButton.gameObject).onClick += OnSparePrevButton;
        UIEventListener.Get(uiSpareNextButton.gameObject).onClick += OnSpareNextButton;
    }

    protected override void OnDestroy()
    {
        if (uiSpareButtons != null)
        {
            for (int i = 0; i < uiSpareButtons.Length; i++)
            {
                if (uiSpareButtons[i] != null)
                    UIEventListener.Get(uiSpareButtons[i].gameObject).onClick -= OnSpareButton;
            }
        }
        if (uiSparePrevButton != null)
            UIEventListener.Get(uiSparePrevButton.gameObject).onClick -= OnSparePrevButton;
        if (uiSpareNextButton != null)
            UIEventListener.Get(uiSpareNextButton.gameObject).onClick -= OnSpareNextButton;
        base.OnDestroy();
    }

    /// <summary>
    /// Pages of itemCount items, pageSize a page (at least 1 of each).
    /// </summary>
    protected static int PageCount(int itemCount, int pageSize)
    {
        pageSize = Mathf.Max(1, pageSize);
        return Mathf.Max(1, (itemCount + pageSize - 1) / pageSize);
    }

    protected int sparePageCount
    {
        get { return PageCount(spareItems.Count, uiSpareButtons.Length); }
    }

    /// <summary>
    /// Keeps the page of free pieces within the pages there are.
    /// </summary>
    protected void ClampSparePage()
    {
        sparePage = Mathf.Clamp(sparePage, 0, sparePageCount - 1);
    }

    /// <summary>
    /// Shows the page of free pieces on the buttons.
    /// </summary>
    protected void ShowSpareButtons()
    {
        int first = sparePage * uiSpareButtons.Length;
        for (int i = 0; i < uiSpareButtons.Length; i++)
        {
            int index = first + i;
            uiSpareButtons[i].gameObject.SetActive(index < spareItems.Count);
            if (index < spareItems.Count)
                uiSpareButtons[i].titleText = GetSpareText(spareItems[index]);
        }
    }

    /// <summary>
    /// Shows the page label and page buttons of the free pieces while the hero may be changed.
    /// </summary>
    protected void ShowSparePager()
    {
        int pageCount = sparePageCount;
        uiSparePageLabel.gameObject.SetActive(canChange);
        uiSparePageLabel.text = string.Format(StringTableManager.GetString(UIText.PageNumber), sparePage + 1, pageCount);
        uiSparePrevButton.gameObject.SetActive(canChange && pageCount > 1);
        uiSpareNextButton.gameObject.SetActive(canChange && pageCount > 1);
    }

    /// <summary>
    /// The pages go round: past the last comes the first.
    /// </summary>
    protected void MovePage(ref int page, int step, int pageCount)
    {
        if (pageCount <= 1)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        page = (page + step + pageCount) % pageCount;
        Refresh();
    }

    private void OnSpareButton(GameObject go)
    {
        int slot = System.Array.FindIndex(uiSpareButtons, button => button != null && button.gameObject == go);
        int index = sparePage * uiSpareButtons.Length + slot;
        if (slot < 0 || index >= spareItems.Count || canChange == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        SendSpare(spareItems[index]);
    }

    private void OnSparePrevButton(GameObject go)
    {
        MovePage(ref sparePage, -1, sparePageCount);
    }

    private void OnSpareNextButton(GameObject go)
    {
        MovePage(ref sparePage, 1, sparePageCount);
    }
}
