/// <summary>
/// Period a purchase limit counts over; the shop table's purchaselimittype is cast straight to it.
/// </summary>
public enum LimitCountPeriodType
{
    None,
    Daily,
    Day,
    Honor,
    Lifely,
}
