/// <summary>
/// Server ERROR numbers as a packet's sbyte; Success is 0 like ErrorCodes.SUCCESS.
/// </summary>
public enum ServerErrorCode
{
    Success = 0,
}
