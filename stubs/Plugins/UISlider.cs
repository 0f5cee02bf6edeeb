// Stand-in for NGUI (not the real plug-in): UISlider, a 0..1 value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    [SerializeField] private float mValue = 1f;

    /// <summary>0..1, clamped.</summary>
    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
