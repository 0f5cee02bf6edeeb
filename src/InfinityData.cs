/// <summary>
/// One infinity dungeon row as the server sends it (system_infinity_data); it overwrites the
/// local InfinityDungeonData row at the same position. stage_id is a hex code.
/// </summary>
public class InfinityData
{
    public string stage_id;
    public string map_prefeb;
    public int mi_no;
}
