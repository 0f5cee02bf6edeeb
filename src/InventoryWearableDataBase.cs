using System.Collections.Generic;

/// <summary>
/// What an owned piece a hero can wear (equipment, runes) shares: creatureInstanceID is the hero
/// wearing it, -1 when nobody does; the enchant counts, the bind count, the options and the lock
/// come from the server's info (TInfo), whose values UpdateData takes.
/// </summary>
public abstract class InventoryWearableDataBase<TInfo> : InventoryDataBase
{
    public long creatureInstanceID = -1;
    public int enchantCount;
    public int maxEnchantCount;
    /// <summary>
    /// How often the bound piece was taken off (belong_count); the price of the next unequip is
    /// looked up with it. The server sends -1 for a piece that does not bind.
    /// </summary>
    public int unSetCount;
    public List<string> options = new List<string>();
    public bool isLock;

    /// <summary>
    /// Takes the server's values for this piece.
    /// </summary>
    public abstract void UpdateData(TInfo info);

    /// <summary>
    /// Takes the values every wearable piece's info carries.
    /// </summary>
    protected void UpdateWearData(long crsIdx, int enchantCnt, int maxEnchantCnt, int belongCount, List<string> infoOptions, byte isLocked)
    {
        creatureInstanceID = crsIdx;
        enchantCount = enchantCnt;
        maxEnchantCount = maxEnchantCnt;
        unSetCount = belongCount;
        options = infoOptions != null ? new List<string>(infoOptions) : new List<string>();
        isLock = isLocked != 0;
    }

    /// <summary>
    /// A bound piece costs gold (by unSetCount) to take off.
    /// </summary>
    public bool isBelong()
    {
        return unSetCount >= 0;
    }

    /// <summary>
    /// A visited lord's heroes have ids below -1, so only -1 means nobody.
    /// </summary>
    public bool isWeared()
    {
        return creatureInstanceID != -1;
    }

    /// <summary>
    /// A locked piece, or one a hero wears, is left out of disassembly.
    /// </summary>
    public bool IsDisAssemblyLock()
    {
        return isLock || isWeared();
    }
}
