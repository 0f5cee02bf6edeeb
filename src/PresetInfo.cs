/// <summary>
/// One world boss team preset as the server stores it.
/// </summary>
public class PresetInfo
{
}
