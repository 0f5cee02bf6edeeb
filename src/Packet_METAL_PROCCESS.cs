/// <summary>
/// Packet for METAL_PROCCESS with is_decomposition, metal_code, and count defaulting to 1.
/// </summary>
public class Packet_METAL_PROCCESS : PacketAuth
{
	public bool is_decomposition;

	public string metal_code;

	public int count = 1;

	public Packet_METAL_PROCCESS()
	{
		CMD = "METAL_PROCCESS";
	}
}
