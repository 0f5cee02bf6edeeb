/// <summary>
/// Which parts of an inventory's sort menu a window shows.
/// </summary>
public enum SortMenuParamType
{
    OnlyGrade,
    ExceptGrade,
    OnlyFilter,
}
