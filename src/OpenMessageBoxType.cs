/// <summary>
/// Which shop message box window opens.
/// </summary>
public enum OpenMessageBoxType
{
    NormalPopupGUI,
    CountPopupGUI,
    CompletedPopupGUI,
    SubWindow,
}
