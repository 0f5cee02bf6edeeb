/// <summary>
/// One piece of equipment in a hired soldier deck, as the server sends it; equip_code is the hex
/// table code.
/// </summary>
public class HiredSoldierEquip
{
    public long crs_idx = -1;
    public long equip_idx = -1;
    public string equip_code = string.Empty;
    public int enchant_cnt;
}
