/// <summary>
/// Packet for REQ_TRANSFORM_GENE; the constructor presets increase_count to 1, not 0.
/// </summary>
public class Packet_REQ_TRANSFORM_GENE : PacketAuth
{
	public int machine_no;

	public int increase_count;

	public bool use_cash;

	public string creature_id;

	public Packet_REQ_TRANSFORM_GENE()
	{
		CMD = "REQ_TRANSFORM_GENE";
		increase_count = 1;
	}
}
