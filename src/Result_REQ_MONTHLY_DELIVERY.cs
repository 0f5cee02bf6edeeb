//==================================================================//
/// Result Packet :: REQ_MONTHLY_DELIVERY
/// 월정액 배송
//==================================================================//
using System.Collections.Generic;

public class Result_REQ_MONTHLY_DELIVERY : ResultPacket
{
    /// <summary>
    /// The only field this reply adds; it has no initializer, so it is null until set.
    /// </summary>
    public List<CooCooGift> delivery_list;
}
