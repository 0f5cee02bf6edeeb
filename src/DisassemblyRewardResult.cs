using UnityEngine;

/// <summary>
/// One dismantled piece of equipment in the dismantle reply (disassembles): what it was and the
/// smelting material and option change stone it gave (item ids). position_inventory is where its
/// icon stood in the inventory view, for the dismantle animation; x is -1 when not known.
/// </summary>
public class DisassemblyRewardResult
{
    public long equip_idx = -1;
    public int equip_id;
    public int equip_enchant_count;
    public bool isTranscend;
    public int smelt_item_id;
    public int convert_item_id;

    public Vector3 position_inventory = new Vector3(-1f, -1f, 0f);
}
