using UnityEngine;

/// <summary>
/// One element of a UIScrollView2: the object made from the list's template (Target) and the
/// index of the data it shows now. The list reuses its elements while scrolling, so an element
/// shows one index after another; the list's ChangeIndexDelegate is told each time.
/// </summary>
public class UIListItem
{
    public GameObject Target;

    /// <summary>
    /// The data index the element shows; -1 before the list placed it.
    /// </summary>
    public int index = -1;

    public UIListItem(GameObject target)
    {
        Target = target;
    }
}
