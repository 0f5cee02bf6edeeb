/// <summary>
/// Grade of a secret set in the equipment dictionary; None is not a secret set.
/// </summary>
public enum EquipmentSetSecreteGrade
{
    None,
    B,
    A,
    S,
    SS,
}
