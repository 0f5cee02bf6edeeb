public class SoulGearInfo
{
    /// <summary>
    /// crs_idx of -1 marks a soul gear not fitted to any character; sg_code is a hex table code.
    /// </summary>
    public long sg_idx = -1;
    public long crs_idx = -1;
    public string sg_code = string.Empty;
    public int enchant_cnt;
}
