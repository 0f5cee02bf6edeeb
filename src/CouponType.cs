/// <summary>
/// Kind of coupon redeemed (coupon_type of USE_COUPON).
/// </summary>
public enum CouponType
{
    Normal = 0,
    Event,
}
