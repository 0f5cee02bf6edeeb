/// <summary>
/// Precondition of a set item's bonus effect (setPreconditionid); None has no precondition.
/// </summary>
public enum EffectConditionType
{
    None,
    CasterCreature,
}
