/// <summary>
/// Kinds of payment event a PaymentEventInfo carries; Accumlate is the only kind.
/// </summary>
public enum PaymentEventType
{
    Accumlate,
}
