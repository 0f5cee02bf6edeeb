/// <summary>
/// Outcome of an action: a compose or enchant result (Good, Great, Perpect, Fail; a level-up
/// plays the tween group of its value) or the answer of a message box (OK, Cancel).
/// MessageBoxResultType is another name of this type.
/// </summary>
public enum ResultType
{
    Good,
    Great,
    Perpect,
    Fail,
    OK,
    Cancel,
}
