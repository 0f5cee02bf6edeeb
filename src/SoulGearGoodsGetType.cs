/// <summary>
/// How soul gear goods are got; the one kind named is grade-up.
/// </summary>
public enum SoulGearGoodsGetType
{
    GradeUpSoulGear,
}
