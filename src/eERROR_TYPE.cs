/// <summary>
/// Another name for the server's ERROR numbers (an int); SUCCESS is 0 like ErrorCodes.SUCCESS.
/// </summary>
public static class eERROR_TYPE
{
    public const int SUCCESS = ErrorCodes.SUCCESS;
}
