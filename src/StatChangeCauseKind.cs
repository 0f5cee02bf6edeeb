/// <summary>
/// Names what made a stat change, held in each StatChangeSet cause's kind field.
/// </summary>
public enum StatChangeCauseKind
{
    /// <summary>
    /// As the only and zero value, it is also every new Cause's default kind.
    /// </summary>
    RestoreGame,
}
