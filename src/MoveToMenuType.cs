/// <summary>
/// Its single member, Browser, is 0, which is also the default value.
/// </summary>
public enum MoveToMenuType
{
    Browser,
}
