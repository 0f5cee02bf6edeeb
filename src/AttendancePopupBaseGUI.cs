using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the attendance popups share: an attendance book of a number of days, the days checked so
/// far stamped (the last of them as today's), a title and a message. The network reply that
/// brings the book opens the popup; closing it (its button or the back key) raises the
/// post-attendance event, which moves the lobby on to its next login popup.
/// </summary>
public abstract class AttendancePopupBaseGUI : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiMessageLabel;
    /// <summary>
    /// The days of the book; a book longer than the slots gets copies of the first.
    /// </summary>
    public AttendanceDaySlot[] uiDaySlots;
    public UIButton uiCloseButton;

    private readonly List<AttendanceDaySlot> daySlots = new List<AttendanceDaySlot>();

    /// <summary>
    /// Days in the book.
    /// </summary>
    protected abstract int GetDayCount();

    /// <summary>
    /// Days checked so far (the days are checked in order).
    /// </summary>
    protected abstract int GetCheckedCount();

    protected abstract string GetTitle();

    protected override void Awake()
    {
        daySlots.AddRange(uiDaySlots);
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        uiCloseButton.titleText = StringTableManager.GetString(UIText.OK);
    }

    protected override void OnDestroy()
    {
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        UpdateDisplay();
        return result;
    }

    /// <summary>
    /// A real close tells the lobby that this attendance popup is done.
    /// </summary>
    public override bool CloseWindow()
    {
        bool isClosed = base.CloseWindow();
        if (isClosed && isPreparingWindow == false)
        {
            OnClosed();
            EventGenerator.instance.UpdatePostAttendanceEvent();
        }
        return isClosed;
    }

    /// <summary>
    /// What a popup keeps of having been seen, before the lobby goes on.
    /// </summary>
    protected virtual void OnClosed()
    {
    }

    public void UpdateDisplay()
    {
        int dayCount = Mathf.Max(GetDayCount(), 0);
        int checkedCount = Mathf.Clamp(GetCheckedCount(), 0, dayCount);

        uiTitleLabel.text = GetTitle();
        uiMessageLabel.text = checkedCount > 0
            ? string.Format(StringTableManager.GetString(UIText.AttendanceCheckedDay), checkedCount)
            : StringTableManager.GetString(UIText.AttendanceNotChecked);

        while (daySlots.Count < dayCount && daySlots.Count > 0)
        {
            GameObject copy = NGUITools.AddChild(daySlots[0].transform.parent.gameObject, daySlots[0].gameObject);
            daySlots.Add(copy.GetComponent<AttendanceDaySlot>());
        }

        for (int i = 0; i < daySlots.Count; i++)
        {
            bool isShown = i < dayCount;
            daySlots[i].gameObject.SetActive(isShown);
            if (isShown)
                daySlots[i].SetDay(i + 1, i < checkedCount, i == checkedCount - 1);
        }
    }

    /// <summary>
    /// The checked days of a short attendance the server runs (none when it runs none).
    /// </summary>
    protected static int GetShortAttendanceCheckedCount(int shortType)
    {
        AttendanceShort attendance = LordUserManager.instance.lordUser.shortAttendances.Find(a => a != null && a.short_type == shortType);
        return attendance != null && attendance.check_list != null ? attendance.check_list.Count : 0;
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
