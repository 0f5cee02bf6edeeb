using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its children (the banners of a shop) out in a row, itemSize apart, inside the scroll view
/// above it, and tells updatePageDelegate which child is at the centre of the view whenever that
/// changes (a drag moves the scroll view). With isLoop the row wraps around: a child that falls
/// more than half the row away from the centre is moved to the other end, so the banners can be
/// dragged round and round. The page of a child is its place in the sorted row, wherever it sits.
/// </summary>
public class CustomWrapContent : MonoBehaviour
{
    public delegate void OnUpdatePage(int page);

    /// <summary>
    /// Told the page at the centre when it changes; set to null while nobody shows the page.
    /// </summary>
    public OnUpdatePage updatePageDelegate;

    /// <summary>
    /// Width of one child (the distance between two children's centres).
    /// </summary>
    public int itemSize = 600;

    public bool isLoop;

    private readonly List<Transform> children = new List<Transform>();
    private UIScrollView scrollView;
    private int currentPage = -1;

    private void OnEnable()
    {
        FindScrollView();
        if (scrollView != null)
        {
            scrollView.OnScrollDragEvent -= OnScrollMove;
            scrollView.OnScrollDragEvent += OnScrollMove;
        }
    }

    private void OnDisable()
    {
        if (scrollView != null)
            scrollView.OnScrollDragEvent -= OnScrollMove;
    }

    private void FindScrollView()
    {
        if (scrollView == null && transform.parent != null)
            scrollView = transform.parent.GetComponentInParent<UIScrollView>();
    }

    /// <summary>
    /// Destroys every child; they leave the row at once (the objects go at the end of the frame),
    /// so new children can be added and laid out in the same frame.
    /// </summary>
    public void DestroyAllChildObject()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = transform.GetChild(i).gameObject;
            child.transform.SetParent(null, false);
            Object.Destroy(child);
        }
        children.Clear();
        currentPage = -1;
    }

    /// <summary>
    /// Orders the children by name (the callers name them element_  0, element_  1, …) and lays
    /// them out in that order from the centre of the view.
    /// </summary>
    public void SortAlphabetically()
    {
        children.Clear();
        for (int i = 0; i < transform.childCount; i++)
            children.Add(transform.GetChild(i));
        children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        for (int i = 0; i < children.Count; i++)
        {
            children[i].SetSiblingIndex(i);
            children[i].localPosition = new Vector3(i * itemSize, 0f, 0f);
        }
        currentPage = -1;
    }

    /// <summary>
    /// Wraps the children around the view centre (with isLoop) and reports the page now at the
    /// centre when it changed.
    /// </summary>
    public void WrapContent()
    {
        if (children.Count == 0 || children.Count != transform.childCount)
            SortAlphabetically();
        if (children.Count == 0)
            return;

        float center = GetViewCenterX();
        float extents = itemSize * children.Count * 0.5f;

        int nearest = -1;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < children.Count; i++)
        {
            Transform child = children[i];
            if (child == null)
                continue;

            float distance = child.localPosition.x - center;
            if (isLoop && children.Count > 1)
            {
                if (distance < -extents)
                {
                    child.localPosition += new Vector3(extents * 2f, 0f, 0f);
                    distance = child.localPosition.x - center;
                }
                else if (distance > extents)
                {
                    child.localPosition -= new Vector3(extents * 2f, 0f, 0f);
                    distance = child.localPosition.x - center;
                }
            }

            if (Mathf.Abs(distance) < nearestDistance)
            {
                nearestDistance = Mathf.Abs(distance);
                nearest = i;
            }
        }

        if (nearest >= 0 && nearest != currentPage)
        {
            currentPage = nearest;
            if (updatePageDelegate != null)
                updatePageDelegate(currentPage);
        }
    }

    /// <summary>
    /// The x of the view's centre in this object's space: the clip centre moved by the clip offset
    /// the drags made, less where this object sits in the scroll view.
    /// </summary>
    private float GetViewCenterX()
    {
        FindScrollView();
        if (scrollView == null || scrollView.panel == null)
            return 0f;

        UIPanel panel = scrollView.panel;
        float center = panel.baseClipRegion.x + panel.clipOffset.x;
        for (Transform t = transform; t != null && t != scrollView.transform; t = t.parent)
            center -= t.localPosition.x;
        return center;
    }

    private void OnScrollMove(float value)
    {
        WrapContent();
    }
}
