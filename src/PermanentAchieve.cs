public class PermanentAchieve
{
    /// <summary>
    /// acv_permanent_code is a hex code; permanent_achieve is true when it was just completed.
    /// </summary>
    public string acv_permanent_code;
    public bool permanent_achieve;
}
