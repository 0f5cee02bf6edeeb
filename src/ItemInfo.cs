public class ItemInfo
{
    /// <summary>
    /// item_code is a hex table code; item_count is the total held, not a gain.
    /// </summary>
    public long item_idx;
    public string item_code;
    public int item_count;
}
