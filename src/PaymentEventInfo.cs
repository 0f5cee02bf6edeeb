using System;

/// <summary>
/// A payment event (EventManager.GetEnablePaymentEvent): purchases of its kind count toward it
/// from startTime to endTime.
/// </summary>
public class PaymentEventInfo
{
    public int idx;
    public PaymentEventType eventType;
    public DateTime startTime;
    public DateTime endTime;
}
