/// <summary>
/// Adds no fields of its own; only sets CMD to UPDATE_STAMINA_TIME_PVP.
/// </summary>
public class Packet_UPDATE_STAMINA_TIME_PVP : PacketAuth
{
	public Packet_UPDATE_STAMINA_TIME_PVP()
	{
		CMD = "UPDATE_STAMINA_TIME_PVP";
	}
}
