/// <summary>
/// A row of the tip page table (Tables/TipURLManager.json): the web page of the tips of a menu,
/// by the TipURLType's name.
/// </summary>
public class TipURL
{
    public string tipType;
    public string url;
}
