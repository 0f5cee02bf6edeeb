/// <summary>
/// One cleared infinity dungeon floor as the server sends it (INFINITY_CLEAR_LIST): dg_code is the
/// dungeon's hex code and yymm the month of the clear.
/// </summary>
public class InfinityClear
{
    public string dg_code;
    public int yymm;
}
