/// <summary>
/// Ways an event coin is earned.
/// </summary>
public enum CoinEventGetType
{
    CoinRewardInDungeon,
}
