public class Enums
{
    /// <summary>
    /// Kind of the material a transcend used (material_type).
    /// </summary>
    public enum MaterialType
    {
        EQUIP,
        ITEM,
    }
}
