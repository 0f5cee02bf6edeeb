/// <summary>
/// One hero kind of CreatureKindManager: creatureData is the creature that stands for the kind in
/// hero lists.
/// </summary>
public class CreatureKind
{
    public int kind;
    public CreatureData creatureData;
}
