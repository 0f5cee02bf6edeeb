// Stand-in for NGUI (not the real plug-in): UIEventListener, per-GameObject click and drag callbacks.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public VectorDelegate onDrag;

    /// <summary>The listener of the GameObject, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    // A UIButton switched off with isEnabled = false takes no input, as NGUI turns off its collider.
    bool TakesInput()
    {
        UIButton button = GetComponent<UIButton>();
        return button == null || button.TakesInput;
    }

    void OnClick()
    {
        if (onClick != null && TakesInput())
            onClick(gameObject);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null && TakesInput())
            onDrag(gameObject, delta);
    }
}
