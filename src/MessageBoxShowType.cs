/// <summary>
/// Buttons a message box shows.
/// </summary>
public enum MessageBoxShowType
{
    OK,
    OK_CANCEL,
}
