/// <summary>
/// Names shop events; Update is its single member.
/// </summary>
public enum ShopEvent
{
    Update,
}
