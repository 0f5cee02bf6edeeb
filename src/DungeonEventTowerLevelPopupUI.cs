using UnityEngine;

/// <summary>
/// The difficulty popup of the tower of god event list: one button per level (Normal, Hard), the
/// level shown marked. Hard opens once the last Normal floor (HardUnlockDungeonID) is cleared; a
/// tap on a locked level only tells so. Choosing another level shows it in the list
/// (DungeonEventTowerListGUI.SetEventTowerListLevel) and closes the popup.
/// </summary>
public class DungeonEventTowerLevelPopupUI : WindowGUI
{
    /// <summary>
    /// The Normal floor whose clear opens Hard (the list opens at Hard from then on too).
    /// </summary>
    public const int HardUnlockDungeonID = 4817040;

    [SerializeField]
    private UILabel uiTitle;
    /// <summary>
    /// One button per DungeonTOGEventLevelType below Max, in its order.
    /// </summary>
    [SerializeField]
    private SpriteOnOff[] uiLevelButtons;
    [SerializeField]
    private UIButton uiCloseButton;

    private DungeonTOGEventLevelType selectedLevel = DungeonTOGEventLevelType.Normal;

    protected override void Awake()
    {
        if (uiTitle != null)
            uiTitle.text = StringTableManager.GetString(UIText.InfinityDungeonLevelTitle);

        if (uiLevelButtons != null)
        {
            for (int i = 0; i < uiLevelButtons.Length; ++i)
            {
                if (uiLevelButtons[i] == null)
                    continue;
                uiLevelButtons[i].SetLabel(GetLevelName((DungeonTOGEventLevelType)i));
                UIEventListener.Get(uiLevelButtons[i].gameObject).onClick += OnLevelButtonPressed;
            }
        }

        if (uiCloseButton != null)
        {
            uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
            UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        }

        // Part of the list's prefab: hidden until the list opens it.
        if (isOpened == false)
            gameObject.SetActive(false);
    }

    protected override void OnEnable()
    {
        if (isOpened)
            base.OnEnable();
    }

    protected override void OnDestroy()
    {
        if (uiLevelButtons != null)
        {
            for (int i = 0; i < uiLevelButtons.Length; ++i)
            {
                if (uiLevelButtons[i] != null)
                    UIEventListener.Get(uiLevelButtons[i].gameObject).onClick -= OnLevelButtonPressed;
            }
        }
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        UpdateLevelButtons();
        return result;
    }

    /// <summary>
    /// The level the list shows now; the popup marks it.
    /// </summary>
    public void SetEventTowerPopupLevel(DungeonTOGEventLevelType level)
    {
        selectedLevel = level;
        UpdateLevelButtons();
    }

    /// <summary>
    /// Whether a level may be chosen.
    /// </summary>
    public static bool IsOpenLevel(DungeonTOGEventLevelType level)
    {
        switch (level)
        {
            case DungeonTOGEventLevelType.Normal:
                return true;
            case DungeonTOGEventLevelType.Hard:
                return DungeonManager.instance.isClearDungeon(HardUnlockDungeonID, false);
            default:
                return false;
        }
    }

    private void UpdateLevelButtons()
    {
        if (uiLevelButtons == null)
            return;

        for (int i = 0; i < uiLevelButtons.Length; ++i)
        {
            if (uiLevelButtons[i] == null)
                continue;

            DungeonTOGEventLevelType level = (DungeonTOGEventLevelType)i;
            if (level >= DungeonTOGEventLevelType.Max)
            {
                uiLevelButtons[i].gameObject.SetActive(false);
                continue;
            }

            uiLevelButtons[i].gameObject.SetActive(true);
            if (IsOpenLevel(level) == false)
                uiLevelButtons[i].state = ButtonState.Disable;
            else
                uiLevelButtons[i].state = level == selectedLevel ? ButtonState.On : ButtonState.Off;
        }
    }

    private void OnLevelButtonPressed(GameObject go)
    {
        for (int i = 0; i < uiLevelButtons.Length; ++i)
        {
            if (uiLevelButtons[i] == null || uiLevelButtons[i].gameObject != go)
                continue;

            DungeonTOGEventLevelType level = (DungeonTOGEventLevelType)i;
            if (level >= DungeonTOGEventLevelType.Max)
                return;

            if (IsOpenLevel(level) == false)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.TowerHardLevelLocked));
                return;
            }

            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            if (level != selectedLevel)
            {
                selectedLevel = level;
                DungeonEventTowerListGUI list = GetComponentInParent<DungeonEventTowerListGUI>();
                if (list == null)
                    list = GUIManager.instance.GetWindow(WindowType.TOGEventDungeonListMenuGUI) as DungeonEventTowerListGUI;
                if (list != null)
                    list.SetEventTowerListLevel(level);
            }
            CloseWindow();
            return;
        }
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    private static string GetLevelName(DungeonTOGEventLevelType level)
    {
        switch (level)
        {
            case DungeonTOGEventLevelType.Normal:
                return StringTableManager.GetString(UIText.InfinityDungeonLevelNormal);
            case DungeonTOGEventLevelType.Hard:
                return StringTableManager.GetString(UIText.InfinityDungeonLevelHard);
            default:
                return string.Empty;
        }
    }
}
