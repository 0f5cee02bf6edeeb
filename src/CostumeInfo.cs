public class CostumeInfo
{
    /// <summary>
    /// crs_idx of -1 marks a costume not worn by any character; costume_code is a decimal table
    /// code kept as a string.
    /// </summary>
    public long costume_idx = -1;
    public long crs_idx = -1;
    public string costume_code = string.Empty;
}
