/// <summary>
/// Special print state of the bingo event, sent with the view and print results.
/// </summary>
public class BingoSpecialPrint
{
}
