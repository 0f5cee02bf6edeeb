/// <summary>
/// Holds one value, EquipmentDataUpdateStore, numbered 0 by default.
/// </summary>
public enum ServerNode
{
    EquipmentDataUpdateStore,
}
