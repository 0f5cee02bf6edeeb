/// <summary>
/// How a piece of equipment was obtained, for the acquisition notice.
/// </summary>
public enum EquipGoodsGetType
{
    Gacha,
    Grade,
    Transcend,
    Alchemy,
}
