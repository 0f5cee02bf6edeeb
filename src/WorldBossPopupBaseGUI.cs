using UnityEngine;

/// <summary>
/// What the world boss popups of the lobby share (the repair shop, the map, the ranking): a title
/// (TitleText) and a close button, both set when the popup wakes, and the world boss reports
/// (EventGenerator.OnUpdateWorldBoss), which the popup follows through OnUpdateWorldBoss while it
/// is enabled.
/// </summary>
public abstract class WorldBossPopupBaseGUI : WindowGUI
{
    [SerializeField]
    protected UILabel uiTitle;
    [SerializeField]
    protected UIButton uiCloseButton;

    /// <summary>
    /// The popup's title.
    /// </summary>
    protected abstract UIText TitleText { get; }

    /// <summary>
    /// A world boss report while the popup is enabled.
    /// </summary>
    protected abstract void OnUpdateWorldBoss(WorldBossEvent worldBossEvent);

    protected override void Awake()
    {
        if (uiTitle != null)
            uiTitle.text = StringTableManager.GetString(TitleText);
        if (uiCloseButton != null)
        {
            uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
            UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        EventGenerator.instance.OnUpdateWorldBoss += OnUpdateWorldBoss;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateWorldBoss -= OnUpdateWorldBoss;
    }

    protected override void OnDestroy()
    {
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
