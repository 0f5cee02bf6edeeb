/// <summary>
/// Kinds of cost a price can take; Cash is the only member.
/// </summary>
public enum CostType
{
    Cash,
}
