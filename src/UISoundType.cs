/// <summary>
/// UI sound effects SoundManager.PlaySFX plays.
/// </summary>
public enum UISoundType
{
    Button_GoDungeon,
    Button_MainMenu,
    EquipSet,
    Reward,
    TileTarget,
}
