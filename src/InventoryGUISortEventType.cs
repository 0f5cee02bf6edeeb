/// <summary>
/// Three event kinds, numbered 0, 1 and 2 in declaration order.
/// </summary>
public enum InventoryGUISortEventType
{
    InventoryFilter,
    FilterChanged,
    OnHeroDeckReorder,
}
