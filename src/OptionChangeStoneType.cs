/// <summary>
/// Kind of option change stone an item id is (GameRule.GetOptionChangeStoneType); None for an
/// item that is no option change stone. The uses name no kind.
/// </summary>
public enum OptionChangeStoneType
{
    None = 0,
}
