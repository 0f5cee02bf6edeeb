using UnityEngine;

/// <summary>
/// A button or mark drawn in two looks: the On sprite and label, or the Off sprite and label.
/// state picks the look: On and Off show their own, Disable shows the Off look (a button that
/// cannot be pressed), None shows neither (an empty slot). The label texts are kept apart, so a
/// button may say one thing when On and another when Off (SetOnLabel, SetOffLabel).
/// Clicks still arrive whatever the state; the owners check state themselves.
/// Every widget may be missing (a button nested deep in another prefab has none wired), so each
/// is checked before use.
/// </summary>
public class SpriteOnOff : MonoBehaviour
{
    [SerializeField] protected UISprite uiOnSprite;
    [SerializeField] protected UISprite uiOffSprite;
    [SerializeField] protected UILabel uiOnLabel;
    [SerializeField] protected UILabel uiOffLabel;

    [SerializeField] private ButtonState _state = ButtonState.On;

    public ButtonState state
    {
        get { return _state; }
        set
        {
            _state = value;
            UpdateState();
        }
    }

    protected virtual void Awake()
    {
        UpdateState();
    }

    /// <summary>
    /// The same text in both looks.
    /// </summary>
    public void SetLabel(string text)
    {
        SetOnLabel(text);
        SetOffLabel(text);
    }

    public void SetOnLabel(string text)
    {
        if (uiOnLabel != null)
            uiOnLabel.text = text;
    }

    public void SetOffLabel(string text)
    {
        if (uiOffLabel != null)
            uiOffLabel.text = text;
    }

    /// <summary>
    /// Shows the widgets of the current state and hides the others.
    /// </summary>
    protected virtual void UpdateState()
    {
        bool isOn = _state == ButtonState.On;
        bool isOff = _state == ButtonState.Off || _state == ButtonState.Disable;

        SetActive(uiOnSprite, isOn);
        SetActive(uiOnLabel, isOn);
        SetActive(uiOffSprite, isOff);
        SetActive(uiOffLabel, isOff);
    }

    protected static void SetActive(Component widget, bool isActive)
    {
        if (widget != null && widget.gameObject.activeSelf != isActive)
            widget.gameObject.SetActive(isActive);
    }
}
