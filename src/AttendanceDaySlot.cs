using UnityEngine;

/// <summary>
/// One day of an attendance book: the day's number, its stamp once checked, and the mark of the
/// day checked today.
/// </summary>
public class AttendanceDaySlot : MonoBehaviour
{
    public UILabel uiDayLabel;
    public GameObject uiCheckMark;
    public GameObject uiTodayMark;

    [System.NonSerialized]
    public int day;
    [System.NonSerialized]
    public bool isChecked;

    public void SetDay(int day, bool isChecked, bool isToday)
    {
        this.day = day;
        this.isChecked = isChecked;

        uiDayLabel.text = string.Format(StringTableManager.GetString(UIText.AttendanceDay), day);
        uiCheckMark.SetActive(isChecked);
        uiTodayMark.SetActive(isToday);
    }
}
