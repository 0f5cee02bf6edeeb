/// <summary>
/// A capsule of the capsule shop, numbered as its shop list (shoplistId) in the shop list table.
/// </summary>
public enum GachaType
{
    Red = 1410,
    Rainbow = 1420,
    Gold = 1430,
}
