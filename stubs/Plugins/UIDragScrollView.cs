// Stand-in for NGUI (not the real plug-in): UIDragScrollView, passes drags on its GameObject to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    // Typed Object rather than UIScrollView: Instantiate still copies it, and the engine
    // stand-in's prefab wiring does not create a scroll view child for it.
    [SerializeField] private Object mScrollView;

    /// <summary>The scroll view to drag; by default the nearest one in the parents.</summary>
    public UIScrollView scrollView
    {
        get
        {
            if ((mScrollView as UIScrollView) == null)
                mScrollView = GetComponentInParent<UIScrollView>();
            return mScrollView as UIScrollView;
        }
        set { mScrollView = value; }
    }

    void OnDrag(Vector2 delta)
    {
        UIScrollView target = scrollView;
        if (target != null && target.enabled)
            target.MoveRelative(delta);
    }
}
