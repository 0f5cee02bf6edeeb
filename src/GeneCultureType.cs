/// <summary>
/// Charge asked of the laboratory's gene culture machine (SendGeneCultureCharge).
/// </summary>
public enum GeneCultureType
{
    Normal = 0,
    Instant,
}
