// Stand-in for NGUI (not the real plug-in): UISprite, the sprite widget (atlas, sprite name, fill amount).
using UnityEngine;

public class UISprite : UIWidget
{
    // Typed Object rather than UIAtlas: Instantiate still copies it, and the engine stand-in's
    // prefab wiring does not create an atlas child for it.
    [SerializeField] private Object mAtlas;
    [SerializeField] private string mSpriteName = "";
    [SerializeField] private float mFillAmount = 1f;

    public UIAtlas atlas
    {
        get { return mAtlas as UIAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    /// <summary>0..1, clamped.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
