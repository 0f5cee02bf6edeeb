using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll view that shows a long list with a few elements: Init makes as many elements from the
/// template as fill the view (plus a spare line), and while the list scrolls the elements that
/// leave the view are moved to the other end and given the indices coming into view. Each time an
/// element gets an index, the owner's ChangeIndexDelegate binds it to the data there; indices past
/// the data are handed out too (the owners hide those elements).
/// Elements sit in lines: across the scroll direction as many as fit the view (or lineCount),
/// one line after another along it, from the top (vertical) or the left (horizontal) of the view.
/// A drag ends when a frame passes without a move (the list's own moves count too): the list
/// then springs back within its bounds and onDragFinished is raised.
/// </summary>
public class UIScrollView2 : UIScrollView
{
    public delegate void ChangeIndexDelegate(UIListItem item, int index);
    public delegate void OnDragNotification();

    public enum Arrangement
    {
        Vertical,
        Horizontal,
    }

    public OnDragNotification onDragFinished;

    /// <summary>
    /// The direction the list scrolls.
    /// </summary>
    public Arrangement arrangement = Arrangement.Vertical;

    /// <summary>
    /// Size of one element; a template with a widget at its root gives its own size instead.
    /// </summary>
    public Vector2 itemSize = new Vector2(100f, 100f);

    /// <summary>
    /// Elements across the scroll direction; 0 for as many as fit the view.
    /// </summary>
    public int lineCount;

    /// <summary>
    /// Lines made beyond those that fit the view, so that no gap shows while scrolling.
    /// </summary>
    public int extraLineCount = 1;

    /// <summary>
    /// The elements, in the order of the indices they show.
    /// </summary>
    [NonSerialized]
    public List<UIListItem> listItems = new List<UIListItem>();

    private ChangeIndexDelegate changeIndexDelegate;
    private int totalCount;
    private int linesAcross = 1;
    private Vector2 cellSize;

    private bool isSubscribed;
    private bool isInternalMove;
    private bool isMovedInFrame;
    private bool isDragging;

    private bool isVertical
    {
        get { return arrangement == Arrangement.Vertical; }
    }

    private void Awake()
    {
        SubscribeMove();
    }

    /// <summary>
    /// The list listens to its own moves from the first call on (a window may set its list up
    /// before the list is awake).
    /// </summary>
    private void SubscribeMove()
    {
        if (isSubscribed)
            return;

        isSubscribed = true;
        OnScrollDragEvent += OnScrollMoved;
    }

    private void LateUpdate()
    {
        if (isMovedInFrame)
        {
            isMovedInFrame = false;
            isDragging = true;
            return;
        }

        if (isDragging)
        {
            isDragging = false;
            // The spring back is part of the drag that ends here, not a drag of its own.
            SetScroll(Mathf.Clamp(GetScroll(), 0f, GetMaxScroll()));
            isMovedInFrame = false;
            RefreshItems(false);

            if (onDragFinished != null)
                onDragFinished();
        }
    }

    /// <summary>
    /// Makes the elements from the template for a list of count entries (the elements made before
    /// are destroyed) and moves the list back to its start. The elements get their indices but are
    /// not bound yet: ResetPosition or UpdateItemCallback do that. A panelDepth of 0 or more is
    /// given to the list's panel.
    /// </summary>
    public void Init(int count, ChangeIndexDelegate callback, GameObject template, int panelDepth = -1)
    {
        totalCount = Mathf.Max(0, count);
        changeIndexDelegate = callback;

        if (panelDepth >= 0 && panel != null)
            panel.depth = panelDepth;

        DestroyItems();
        MoveTo(0f);

        if (template == null)
            return;

        cellSize = itemSize;
        UIWidget widget = template.GetComponent<UIWidget>();
        if (widget != null)
            cellSize = new Vector2(widget.width, widget.height);
        cellSize.x = Mathf.Max(1f, cellSize.x);
        cellSize.y = Mathf.Max(1f, cellSize.y);

        Vector2 view = GetViewSize();
        float across = isVertical ? view.x : view.y;
        float along = isVertical ? view.y : view.x;
        float cellAcross = isVertical ? cellSize.x : cellSize.y;
        float cellAlong = isVertical ? cellSize.y : cellSize.x;

        linesAcross = lineCount > 0 ? lineCount : Mathf.Max(1, Mathf.FloorToInt(across / cellAcross));
        int poolLines = Mathf.Max(1, Mathf.CeilToInt(along / cellAlong)) + Mathf.Max(0, extraLineCount);

        for (int i = 0; i < poolLines * linesAcross; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(template, transform);
            go.name = template.name + "_" + i;
            UIListItem item = new UIListItem(go);
            item.index = i;
            listItems.Add(item);
            PlaceItem(item);
        }
    }

    /// <summary>
    /// Moves the list back to its start. True when it had moved: the elements are then bound again
    /// to the indices from the start; false when it was there already (nothing was bound, the
    /// callers then call UpdateItemCallback).
    /// </summary>
    public new bool ResetPosition()
    {
        if (IsScrollOffsetZero())
            return false;

        MoveTo(0f);
        RefreshItems(true);
        return true;
    }

    /// <summary>
    /// Binds every element again to the index it shows (the data changed).
    /// </summary>
    public void UpdateItemCallback()
    {
        RefreshItems(true);
    }

    /// <summary>
    /// The list now has count entries: the position is kept within the new length, and elements
    /// whose index changed with it are bound again.
    /// </summary>
    public void UpdateTotalCount(int count)
    {
        totalCount = Mathf.Max(0, count);
        MoveTo(Mathf.Clamp(GetScroll(), 0f, GetMaxScroll()));
        RefreshItems(false);
    }

    /// <summary>
    /// Scrolls so that the line of index is the first in view (as far as the list goes).
    /// </summary>
    public void ScrollMoveFirstAtIndex(int index)
    {
        float cellAlong = CellAlong();
        MoveTo(Mathf.Clamp(GetLine(index) * cellAlong, 0f, GetMaxScroll()));
        RefreshItems(false);
    }

    /// <summary>
    /// Scrolls so that the line of index is in the middle of the view (as far as the list goes).
    /// </summary>
    public void ScrollMoveMiddleAtIndex(int index)
    {
        float cellAlong = CellAlong();
        float target = GetLine(index) * cellAlong + cellAlong * 0.5f - ViewAlong() * 0.5f;
        MoveTo(Mathf.Clamp(target, 0f, GetMaxScroll()));
        RefreshItems(false);
    }

    /// <summary>
    /// Scrolls to the end of the list.
    /// </summary>
    public void ScrollMoveToLastRegion()
    {
        MoveTo(GetMaxScroll());
        RefreshItems(false);
    }

    /// <summary>
    /// Puts every element back at the place of its index and the list within its bounds, without
    /// binding anything (after the layout of the list changed).
    /// </summary>
    public void UpdatePosition2()
    {
        MoveTo(Mathf.Clamp(GetScroll(), 0f, GetMaxScroll()));
        for (int i = 0; i < listItems.Count; i++)
            PlaceItem(listItems[i]);
    }

    /// <summary>
    /// Every move counts as a drag (the owners hear of each through OnScrollDragEvent, so each
    /// is also finished with onDragFinished); a move made by the list itself binds its elements
    /// where it was made.
    /// </summary>
    private void OnScrollMoved(float value)
    {
        isMovedInFrame = true;
        if (isInternalMove)
            return;

        RefreshItems(false);
    }

    /// <summary>
    /// Gives the elements the indices of the lines in view: elements whose index is still in view
    /// keep it, the others take the indices that came into view. Elements whose index changed are
    /// bound (all of them with bindAll), in the order of their indices.
    /// </summary>
    private void RefreshItems(bool bindAll)
    {
        if (listItems.Count == 0)
            return;

        listItems.RemoveAll(item => item == null || item.Target == null);
        int poolSize = listItems.Count;
        if (poolSize == 0)
            return;

        int totalLines = Mathf.CeilToInt(totalCount / (float)linesAcross);
        int poolLines = Mathf.CeilToInt(poolSize / (float)linesAcross);
        int firstLine = Mathf.FloorToInt(GetScroll() / CellAlong());
        firstLine = Mathf.Clamp(firstLine, 0, Mathf.Max(0, totalLines - poolLines));
        int firstIndex = firstLine * linesAcross;

        HashSet<int> held = new HashSet<int>();
        List<UIListItem> free = new List<UIListItem>();
        foreach (UIListItem item in listItems)
        {
            if (item.index >= firstIndex && item.index < firstIndex + poolSize && held.Add(item.index))
                continue;
            free.Add(item);
        }

        List<UIListItem> changed = new List<UIListItem>();
        for (int index = firstIndex; index < firstIndex + poolSize && free.Count > 0; index++)
        {
            if (held.Contains(index))
                continue;

            UIListItem item = free[0];
            free.RemoveAt(0);
            item.index = index;
            changed.Add(item);
        }

        listItems.Sort((a, b) => a.index.CompareTo(b.index));
        for (int i = 0; i < listItems.Count; i++)
            PlaceItem(listItems[i]);

        if (changeIndexDelegate == null)
            return;

        List<UIListItem> toBind = bindAll ? new List<UIListItem>(listItems) : changed;
        toBind.Sort((a, b) => a.index.CompareTo(b.index));
        foreach (UIListItem item in toBind)
        {
            if (item.Target != null)
                changeIndexDelegate(item, item.index);
        }
    }

    private void PlaceItem(UIListItem item)
    {
        if (item == null || item.Target == null)
            return;

        Vector4 clip = panel != null ? panel.baseClipRegion : new Vector4(0f, 0f, 300f, 200f);
        float left = clip.x - clip.z * 0.5f;
        float top = clip.y + clip.w * 0.5f;
        int line = GetLine(item.index);
        int place = linesAcross > 0 ? item.index % linesAcross : 0;

        Vector3 position = item.Target.transform.localPosition;
        if (isVertical)
        {
            position.x = left + cellSize.x * (place + 0.5f);
            position.y = top - cellSize.y * (line + 0.5f);
        }
        else
        {
            position.x = left + cellSize.x * (line + 0.5f);
            position.y = top - cellSize.y * (place + 0.5f);
        }
        item.Target.transform.localPosition = position;
    }

    private void DestroyItems()
    {
        foreach (UIListItem item in listItems)
        {
            if (item != null && item.Target != null)
            {
                item.Target.transform.SetParent(null, false);
                UnityEngine.Object.Destroy(item.Target);
            }
        }
        listItems.Clear();
    }

    private int GetLine(int index)
    {
        return linesAcross > 0 ? Mathf.Max(0, index) / linesAcross : 0;
    }

    private Vector2 GetViewSize()
    {
        return panel != null ? panel.GetViewSize() : new Vector2(300f, 200f);
    }

    private float ViewAlong()
    {
        Vector2 view = GetViewSize();
        return isVertical ? view.y : view.x;
    }

    private float CellAlong()
    {
        Vector2 cell = cellSize.x > 0f && cellSize.y > 0f ? cellSize : itemSize;
        return Mathf.Max(1f, isVertical ? cell.y : cell.x);
    }

    /// <summary>
    /// How far the list can scroll: the length of its lines less the view.
    /// </summary>
    private float GetMaxScroll()
    {
        int totalLines = Mathf.CeilToInt(totalCount / (float)Mathf.Max(1, linesAcross));
        return Mathf.Max(0f, totalLines * CellAlong() - ViewAlong());
    }

    /// <summary>
    /// How far the list is scrolled from its start, along the scroll direction (down or right).
    /// </summary>
    private float GetScroll()
    {
        if (panel == null)
            return 0f;
        return isVertical ? -panel.clipOffset.y : panel.clipOffset.x;
    }

    private bool IsScrollOffsetZero()
    {
        return panel == null || (Mathf.Approximately(panel.clipOffset.x, 0f) && Mathf.Approximately(panel.clipOffset.y, 0f));
    }

    /// <summary>
    /// Moves the list so that it is scrolled by amount (0 moves it back to where it started).
    /// </summary>
    private void MoveTo(float amount)
    {
        if (panel == null)
            return;

        SubscribeMove();
        isInternalMove = true;
        try
        {
            if (Mathf.Approximately(amount, 0f))
            {
                base.ResetPosition();
                return;
            }

            float delta = amount - GetScroll();
            if (Mathf.Approximately(delta, 0f))
                return;

            MoveRelative(isVertical ? new Vector3(0f, delta, 0f) : new Vector3(-delta, 0f, 0f));
        }
        finally
        {
            isInternalMove = false;
        }
    }

    private void SetScroll(float amount)
    {
        MoveTo(amount);
    }
}
