/// <summary>
/// One bingo card of the bingo event.
/// </summary>
public class BingoCardInfo
{
}
