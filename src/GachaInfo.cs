/// <summary>
/// Gacha given as a reward.
/// </summary>
public class GachaInfo
{
}
