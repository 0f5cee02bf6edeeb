// Stand-in for NGUI (not the real plug-in): UIScrollView, moves its content against its panel's clip; OnScrollDragEvent is this game's addition.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public delegate void OnScrollDragHandler(float value);

    /// <summary>Raised after every move, with the move along its main axis (x or y, whichever is larger).</summary>
    public event OnScrollDragHandler OnScrollDragEvent;

    private UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
                mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    /// <summary>Moves the content back to where the panel's clip offset is zero.</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p == null)
            return;
        Vector2 offset = p.clipOffset;
        if (offset.x != 0f || offset.y != 0f)
            MoveRelative(new Vector3(offset.x, offset.y, 0f));
    }

    /// <summary>Moves the transform by relative and the panel's clip offset the other way, so the
    /// view stays put while the content moves.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 offset = p.clipOffset;
            offset.x -= relative.x;
            offset.y -= relative.y;
            p.clipOffset = offset;
        }
        if (OnScrollDragEvent != null)
            OnScrollDragEvent(Mathf.Abs(relative.x) > Mathf.Abs(relative.y) ? relative.x : relative.y);
    }
}
