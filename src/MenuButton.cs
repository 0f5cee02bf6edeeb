using UnityEngine;

/// <summary>
/// A lobby menu button (world map, daily dungeon, …): an On/Off button with a "new" mark and an
/// event badge. The badge shows while a coin event runs for the menu; its text may be empty when
/// the badge sprite says it all. Both start hidden (the first call or the button's waking hides
/// them once).
/// </summary>
public class MenuButton : SpriteOnOff
{
    [SerializeField] private GameObject uiNewObject;
    [SerializeField] private GameObject uiEventObject;
    [SerializeField] private UILabel uiEventLabel;

    [SerializeField] private bool isMarkInitialized;

    protected override void Awake()
    {
        base.Awake();
        EnsureMarkInitialized();
    }

    private void EnsureMarkInitialized()
    {
        if (isMarkInitialized)
            return;

        isMarkInitialized = true;
        if (uiNewObject != null)
            uiNewObject.SetActive(false);
        if (uiEventObject != null)
            uiEventObject.SetActive(false);
        if (uiEventLabel != null)
            uiEventLabel.gameObject.SetActive(false);
    }

    public void SetNew(bool isNew)
    {
        EnsureMarkInitialized();
        if (uiNewObject != null)
            uiNewObject.SetActive(isNew);
    }

    /// <summary>
    /// Shows or hides the event badge with its text (an empty text leaves the label empty).
    /// </summary>
    public void SetEvent(bool isEvent, string eventText)
    {
        EnsureMarkInitialized();
        if (uiEventObject != null)
            uiEventObject.SetActive(isEvent);

        if (uiEventLabel != null)
        {
            uiEventLabel.text = isEvent ? eventText : string.Empty;
            uiEventLabel.gameObject.SetActive(isEvent && string.IsNullOrEmpty(eventText) == false);
        }
    }
}
