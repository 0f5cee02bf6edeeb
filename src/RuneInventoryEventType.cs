/// <summary>
/// Kinds of rune inventory event; the enhance popup acts only on Upgrade.
/// </summary>
public enum RuneInventoryEventType
{
    Upgrade,
    SetRune,
    RuneSell,
    DisAssemblyLock,
    CloseDisassemblyResult,
    HeroButtonExpanded,
}
