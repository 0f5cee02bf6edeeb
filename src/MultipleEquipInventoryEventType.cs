/// <summary>
/// Two event kinds: SetEquipment is 0, SetEquipments is 1, by declared order.
/// </summary>
public enum MultipleEquipInventoryEventType
{
    SetEquipment,
    SetEquipments,
}
