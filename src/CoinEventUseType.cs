/// <summary>
/// Ways an event coin is spent.
/// </summary>
public enum CoinEventUseType
{
    CoinEventUseShop,
    CoinEventUseEquipGrade,
}
