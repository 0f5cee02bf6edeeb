/// <summary>
/// Detail passed along with a LordFlag change; its only member is None, and these handlers never
/// read it.
/// </summary>
public enum LordFlagParameter
{
    None,
}
