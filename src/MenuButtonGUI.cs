using UnityEngine;

/// <summary>
/// The battle's menu buttons: the menu (pause) button, which raises OnMenuPopupEvent for GameGUI
/// to open the pause window, the battle speed button and the auto play button. The menu button
/// stays off from PreStartGame until the stage sends GUIEventType.EnableDungeonMenu for this
/// window; speed and auto play work from StartGame to EndGame.
/// </summary>
public class MenuButtonGUI : InGamePanelGUI
{
    /// <summary>
    /// The battle speeds the speed button steps through, in order.
    /// </summary>
    public static readonly float[] TimeScales = { 1f, 2f, 3f };

    public delegate void OnMenuPopupHandler();
    public event OnMenuPopupHandler OnMenuPopupEvent;

    public UIButton uiMenuButton;
    public UIButton uiTimeScaleButton;
    public UILabel uiTimeScaleLabel;
    public UIButton uiAutoPlayButton;
    public UILabel uiAutoPlayLabel;

    [System.NonSerialized]
    public bool isPlaying;

    private EventGenerator subscribedGenerator;

    protected override void Awake()
    {
        UIEventListener.Get(uiMenuButton.gameObject).onClick += OnMenuButtonPressed;
        UIEventListener.Get(uiTimeScaleButton.gameObject).onClick += OnTimeScaleButtonPressed;
        UIEventListener.Get(uiAutoPlayButton.gameObject).onClick += OnAutoPlayButtonPressed;

        SubscribeGUIEvent();
    }

    protected override void OnDestroy()
    {
        if (subscribedGenerator != null)
            subscribedGenerator.OnGUIEvent -= OnGUIEvent;
        subscribedGenerator = null;
    }

    /// <summary>
    /// Before the battle starts: every button is off and the speed and auto play show the settings.
    /// </summary>
    public void PreStartGame()
    {
        SubscribeGUIEvent();

        isPlaying = false;
        uiMenuButton.isEnabled = false;
        uiTimeScaleButton.isEnabled = false;
        uiAutoPlayButton.isEnabled = false;

        UpdateTimeScaleLabel();
        UpdateAutoPlayLabel();
    }

    public void StartGame()
    {
        SubscribeGUIEvent();

        isPlaying = true;
        uiTimeScaleButton.isEnabled = true;
        uiAutoPlayButton.isEnabled = true;

        UpdateTimeScale();
        UpdateAutoPlayLabel();
    }

    /// <summary>
    /// The battle is over: the buttons are off and time runs at normal speed again.
    /// </summary>
    public void EndGame()
    {
        isPlaying = false;
        uiMenuButton.isEnabled = false;
        uiTimeScaleButton.isEnabled = false;
        uiAutoPlayButton.isEnabled = false;

        Time.timeScale = 1f;
    }

    /// <summary>
    /// Applies the battle speed the player chose (GameConfig.dungeonTimeScale) to the game time and
    /// shows it.
    /// </summary>
    public void UpdateTimeScale()
    {
        Time.timeScale = GameConfig.instance.dungeonTimeScale;
        UpdateTimeScaleLabel();
    }

    private void UpdateTimeScaleLabel()
    {
        uiTimeScaleLabel.text = string.Format(StringTableManager.GetString(UIText.InGameTimeScale), GameConfig.instance.dungeonTimeScale);
    }

    private void UpdateAutoPlayLabel()
    {
        uiAutoPlayLabel.text = StringTableManager.GetString(GameConfig.instance.isAutoPlay ? UIText.InGameAutoPlayOn : UIText.InGameAutoPlayOff);
    }

    /// <summary>
    /// The speed after the current one in TimeScales (the first after the last, or after a speed
    /// not in the list).
    /// </summary>
    public static float GetNextTimeScale(float current)
    {
        for (int i = 0; i < TimeScales.Length; i++)
        {
            if (Mathf.Approximately(TimeScales[i], current))
                return TimeScales[(i + 1) % TimeScales.Length];
        }
        return TimeScales[0];
    }

    private void OnMenuButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        if (OnMenuPopupEvent != null)
            OnMenuPopupEvent();
    }

    private void OnTimeScaleButtonPressed(GameObject go)
    {
        if (isPlaying == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GameConfig.instance.dungeonTimeScale = GetNextTimeScale(GameConfig.instance.dungeonTimeScale);
        UpdateTimeScale();
    }

    private void OnAutoPlayButtonPressed(GameObject go)
    {
        if (isPlaying == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GameConfig.instance.SetAutoPlay(!GameConfig.instance.isAutoPlay);
        UpdateAutoPlayLabel();
    }

    private void OnGUIEvent(GUIEventType guiEvent, WindowType windowType)
    {
        if (guiEvent == GUIEventType.EnableDungeonMenu && windowType == WindowType.MenuButtonGUI)
            uiMenuButton.isEnabled = true;
    }

    /// <summary>
    /// Listens to the current EventGenerator (a new login may make a new one).
    /// </summary>
    private void SubscribeGUIEvent()
    {
        if (subscribedGenerator == EventGenerator.instance)
            return;

        if (subscribedGenerator != null)
            subscribedGenerator.OnGUIEvent -= OnGUIEvent;
        subscribedGenerator = EventGenerator.instance;
        if (subscribedGenerator != null)
            subscribedGenerator.OnGUIEvent += OnGUIEvent;
    }
}
