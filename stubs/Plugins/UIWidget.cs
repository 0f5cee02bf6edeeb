// Stand-in for NGUI (not the real plug-in): UIWidget, the base of the drawn widgets (colour, alpha, size, depth, anchor).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color mColor = Color.white;
    [SerializeField] private int mWidth = 100;
    [SerializeField] private int mHeight = 100;
    [SerializeField] private int mDepth;

    // The anchor as given to SetAnchor. There is no screen to lay out against, so it is only kept.
    private Transform anchorTarget;
    private int anchorLeft;
    private int anchorBottom;
    private int anchorRight;
    private int anchorTop;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    /// <summary>In pixels; at least 2, as in NGUI.</summary>
    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(2, value); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(2, value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public void SetAnchor(Transform target)
    {
        SetAnchor(target, 0, 0, 0, 0);
    }

    public void SetAnchor(GameObject go)
    {
        SetAnchor(go == null ? null : go.transform, 0, 0, 0, 0);
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        SetAnchor(go == null ? null : go.transform, left, bottom, right, top);
    }

    public void SetAnchor(Transform target, int left, int bottom, int right, int top)
    {
        anchorTarget = target;
        anchorLeft = left;
        anchorBottom = bottom;
        anchorRight = right;
        anchorTop = top;
    }
}
