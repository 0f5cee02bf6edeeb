using UnityEngine;

/// <summary>
/// The base of the elements of a scroll list (UIScrollView2): an element passes the drags made on
/// it to the list it is in (its UIDragScrollView finds the nearest scroll view above it), so the
/// list scrolls wherever it is dragged.
/// </summary>
[RequireComponent(typeof(UIDragScrollView))]
public class cUIScrollListBase : MonoBehaviour
{
}
