/// <summary>
/// Packet for LOG_LATENCY with an int latency; its three strings start empty rather than null.
/// </summary>
public class Packet_LOG_LATENCY : PacketAuth
{
	public int latency;

	public string region = string.Empty;

	public string time_zone = string.Empty;

	public string log_cmd = string.Empty;

	public Packet_LOG_LATENCY()
	{
		CMD = "LOG_LATENCY";
	}
}
