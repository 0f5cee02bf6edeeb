/// <summary>
/// Two kinds of item inventory change: an item updated, or removed.
/// </summary>
public enum ItemInventoryEventType
{
    UpdateItem,
    RemoveItem,
}
