/// <summary>
/// Packet for SET_SAVE_FORCE carrying one int combat_force.
/// </summary>
public class Packet_SET_SAVE_FORCE : PacketAuth
{
	public int combat_force;

	public Packet_SET_SAVE_FORCE()
	{
		CMD = "SET_SAVE_FORCE";
	}
}
