using UnityEngine;

/// <summary>
/// One option of the hero list filter: its label or icon and whether it is on (the check mark).
/// A tap turns it over and tells the popup.
/// </summary>
public class SortOptionToggle : MonoBehaviour
{
    public delegate void OnToggleHandler(SortOptionToggle toggle);
    public event OnToggleHandler OnToggleEvent;

    public UILabel uiLabel;
    public UISprite uiIcon;
    public GameObject uiCheckMark;

    /// <summary>
    /// The filter bit the option stands for.
    /// </summary>
    [System.NonSerialized]
    public int optionBit;

    [System.NonSerialized]
    public bool isOn;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += OnTogglePressed;
    }

    void OnDestroy()
    {
        UIEventListener.Get(gameObject).onClick -= OnTogglePressed;
    }

    /// <summary>
    /// A text option (an empty label shows only the icon, a null atlas no icon).
    /// </summary>
    public void SetOption(int bit, string label, UIAtlas iconAtlas, string iconSpriteName)
    {
        optionBit = bit;
        uiLabel.text = label ?? string.Empty;
        uiIcon.gameObject.SetActive(string.IsNullOrEmpty(iconSpriteName) == false);
        uiIcon.atlas = iconAtlas;
        uiIcon.spriteName = iconSpriteName ?? string.Empty;
    }

    public void SetOn(bool on)
    {
        isOn = on;
        uiCheckMark.SetActive(on);
    }

    private void OnTogglePressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        SetOn(isOn == false);
        if (OnToggleEvent != null)
            OnToggleEvent(this);
    }
}
