/// <summary>
/// Event coin states; the one value listed is ServerError.
/// </summary>
public enum CoinEventStateType
{
    ServerError,
}
