/// <summary>
/// Lord event kinds: the lord's word was set, or setting it failed.
/// </summary>
public enum LordEventType
{
    SetMyWord,
    FailToSetMyWord,
}
