using UnityEngine;

/// <summary>
/// The pause window GameGUI opens from the menu button: the battle stops (game time stands still)
/// while it shows. It offers the side of the battle UI and automatic lord skills; the resume
/// button or the back key close it and time runs again at the chosen battle speed.
/// </summary>
public class PauseInGameGUI : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiDungeonNameLabel;
    public UIButton uiResumeButton;
    public UIButton uiUIModeButton;
    public UILabel uiUIModeLabel;
    public UIButton uiAutoLordSkillButton;
    public UILabel uiAutoLordSkillLabel;

    /// <summary>
    /// True while the window holds the battle stopped.
    /// </summary>
    [System.NonSerialized]
    public bool isPaused;

    protected override void Awake()
    {
        UIEventListener.Get(uiResumeButton.gameObject).onClick += OnResumeButtonPressed;
        UIEventListener.Get(uiUIModeButton.gameObject).onClick += OnUIModeButtonPressed;
        UIEventListener.Get(uiAutoLordSkillButton.gameObject).onClick += OnAutoLordSkillButtonPressed;

        uiTitleLabel.text = StringTableManager.GetString(UIText.InGamePauseTitle);
        uiResumeButton.titleText = StringTableManager.GetString(UIText.InGameResume);
    }

    /// <summary>
    /// A new battle starts: it is not paused.
    /// </summary>
    public void StartGame()
    {
        if (isOpened)
            CloseWindow();
        else
            Resume();
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();

        DungeonData dungeon = DungeonManager.instance.curDungeon;
        uiDungeonNameLabel.text = dungeon != null ? dungeon.dgName : string.Empty;
        UpdateOptionLabels();

        if (isPreparingWindow == false)
        {
            isPaused = true;
            Time.timeScale = 0f;
        }
        return result;
    }

    public override bool CloseWindow()
    {
        Resume();
        return base.CloseWindow();
    }

    private void Resume()
    {
        if (isPaused == false)
            return;

        isPaused = false;
        Time.timeScale = GameConfig.instance.dungeonTimeScale;
    }

    private void UpdateOptionLabels()
    {
        bool isRight = (DungeonUIMode)GameConfig.instance.optionDungeonUI == DungeonUIMode.Right;
        uiUIModeLabel.text = StringTableManager.GetString(isRight ? UIText.InGameUIModeRight : UIText.InGameUIModeLeft);
        uiAutoLordSkillLabel.text = StringTableManager.GetString(GameConfig.instance.isAutoLordSkill ? UIText.InGameAutoLordSkillOn : UIText.InGameAutoLordSkillOff);
    }

    private void OnResumeButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    /// <summary>
    /// Switches the battle UI to the other side; the battle window turns its panels at once.
    /// </summary>
    private void OnUIModeButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        bool isRight = (DungeonUIMode)GameConfig.instance.optionDungeonUI == DungeonUIMode.Right;
        GameConfig.instance.optionDungeonUI = (int)(isRight ? DungeonUIMode.Left : DungeonUIMode.Right);

        GameGUI gameGUI = GUIManager.instance.GetWindow(WindowType.GameGUI) as GameGUI;
        if (gameGUI != null)
            gameGUI.ChangeUIMode();

        UpdateOptionLabels();
    }

    private void OnAutoLordSkillButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GameConfig.instance.isAutoLordSkill = !GameConfig.instance.isAutoLordSkill;
        UpdateOptionLabels();
    }
}
