//==================================================================//
/// Result Packet :: SKILL_LEVELUP_CREATURE
/// 크리쳐 스킬 레벨업
//==================================================================//

public class Result_SKILL_LEVELUP_CREATURE : ResultPacket
{
    public GeneInfo gene_info;
    public CreatureInfo creature;
    /// <summary>
    /// The item used past the level cap; null or an invalid item_idx when none.
    /// </summary>
    public ItemInfo item_info;
}
