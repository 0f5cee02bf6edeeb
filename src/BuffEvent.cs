using System;

/// <summary>
/// A buff event for the heroes of one numbering (kind) in one kind of region; RegionType.None
/// means every region. It runs from startDate to endDate.
/// </summary>
public class BuffEvent
{
    public int eventNo;
    public int numbering;
    public RegionType regionType;
    public DateTime startDate;
    public DateTime endDate;
}
