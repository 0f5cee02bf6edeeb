/// <summary>
/// Laboratory tool a request uses (tool_type).
/// </summary>
public enum GachaSourceType
{
    Collect,
    Cutting,
    Prescription,
}
