/// <summary>
/// Gacha set given as a reward.
/// </summary>
public class GachaSetInfo
{
}
