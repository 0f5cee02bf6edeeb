/// <summary>
/// Per-hero state sent with a stage result (Packet_REQ_STAGE_RESULT.my_heroes).
/// </summary>
public class HeroesInfo
{
}
