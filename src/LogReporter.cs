/// <summary>
/// What an error report sends along: the last server reply, kept encrypted.
/// </summary>
public static class LogReporter
{
    public static string responseString;
}
