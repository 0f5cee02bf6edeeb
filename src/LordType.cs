/// <summary>
/// Whose creature an inventory entry is.
/// </summary>
public enum LordType
{
    Mine,
    Local,
    Player,
    Random,
    System,
}
