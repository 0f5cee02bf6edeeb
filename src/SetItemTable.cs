/// <summary>
/// A row of the set equipment table: the bonus of a set group at a piece count and the condition
/// the wearer must meet (an EffectConditionType and its value; errerstringid is the string shown
/// when it is not met).
/// </summary>
public class SetItemTable
{
    public int setgroupid;
    public int setCount;
    public int setPreconditionid;
    public int preconValue2;
    public int errerstringid;
}
