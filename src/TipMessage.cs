/// <summary>
/// Keys of the tip texts in the string table.
/// </summary>
public enum TipMessage
{
    EquipmentDisAssembly,
}
