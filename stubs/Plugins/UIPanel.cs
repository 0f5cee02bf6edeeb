// Stand-in for NGUI (not the real plug-in): UIPanel, alpha, depth and the clip region a scroll view moves.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private int mDepth;
    [SerializeField] private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] private Vector2 mClipOffset;

    /// <summary>0..1, clamped.</summary>
    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>Clip centre (x, y) and size (z, w).</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    /// <summary>How far the clip region has moved from its base; a scroll view changes it.</summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    /// <summary>Size of the clip region.</summary>
    public Vector2 GetViewSize()
    {
        return new Vector2(mClipRange.z, mClipRange.w);
    }

    /// <summary>NGUI rebuilds its draw calls here; nothing is drawn in the stand-in.</summary>
    public void Refresh()
    {
    }
}
