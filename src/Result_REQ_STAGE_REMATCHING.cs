//==================================================================//
/// Result Packet :: REQ_STAGE_REMATCHING
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Another lord for the stage, with the rematching items spent (their stacks left).
/// </summary>
public class Result_REQ_STAGE_REMATCHING : Result_REQ_STAGE_MATCHING
{
    public List<ItemInfo> use_items;
}
