/// <summary>
/// The runes: the player's own, or while visiting the visited lord's
/// (InventoryWearableManagerBase). GetItem takes a list index (int) or an instance id (long).
/// </summary>
public class InventoryRuneManager : InventoryWearableManagerBase<InventoryRuneData, RuneInfo>
{
    public static InventoryRuneManager instance = new InventoryRuneManager();

    public InventoryRuneManager()
        : base(info => info.rune_idx, info => new InventoryRuneData(info), (creature, instanceId) => creature.UnSetRune(instanceId))
    {
    }

    /// <summary>
    /// Marks the rune new until the equipment menu has shown it; the menu shows the notice.
    /// </summary>
    public void SaveNewRuneOptain(long instanceId)
    {
        SaveNewOptain(instanceId);
    }
}
