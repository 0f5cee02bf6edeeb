/// <summary>
/// Same field as the unregister packet, but built on PacketCmd and sent as UNREGISTER_CANCEL.
/// </summary>
public class Packet_UNREGISTER_CANCEL : PacketCmd
{
	public string site_user_id;

	public Packet_UNREGISTER_CANCEL()
	{
		CMD = "UNREGISTER_CANCEL";
	}
}
