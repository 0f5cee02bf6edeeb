/// <summary>
/// Result of a rune upgrade for the result screen: the rune as it was before (SetPostBaseRune)
/// and after (SetCurrentBaseRune). The values are copied, since both calls get the same rune.
/// </summary>
public class RuneGradeUPResult
{
    public ResultType resultType;
    public InventoryRuneData baseRune;

    public int pastDataId = -1;
    public int pastEnchantCount;
    public int currentDataId = -1;
    public int currentEnchantCount;

    public void SetPostBaseRune(InventoryRuneData rune)
    {
        baseRune = rune;
        pastDataId = rune != null ? rune.dataId : -1;
        pastEnchantCount = rune != null ? rune.enchantCount : 0;
    }

    public void SetCurrentBaseRune(InventoryRuneData rune)
    {
        baseRune = rune;
        currentDataId = rune != null ? rune.dataId : -1;
        currentEnchantCount = rune != null ? rune.enchantCount : 0;
    }
}
