/// <summary>
/// Holds a single member, ExpeditionLevel, the only tab kind it lists.
/// </summary>
public enum ExpeditionTabType
{
    ExpeditionLevel,
}
