/// <summary>
/// How a PVP season reward row is matched: by rank, or by rank rate.
/// </summary>
public enum PVPRewardType
{
    RankConst,
    RankRate,
}
