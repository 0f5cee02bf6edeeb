/// <summary>
/// Layouts of the team editor's hero list, by the index of its view button.
/// </summary>
public enum ScrollViewType
{
    PortraitIconAsPlayerInven,
    PortraitIconAsPlayerInvenAsLine,
}
