/// <summary>
/// Enumerates equipment menu types; None is the first and default value.
/// </summary>
public enum EquipmentMenuType
{
    None,
    Set,
    GradeUP,
    Smelt,
    OptionChange,
    DisAssembly,
    Transcend,
}
