/// <summary>
/// Rune quality; None is any quality.
/// </summary>
public enum RuneQuality
{
    None,
}
