/// <summary>
/// Adds no fields of its own; only sets CMD to REQ_ACHIEVE_PERMANENT_ACCOUNT.
/// </summary>
public class Packet_REQ_ACHIEVE_PERMANENT_ACCOUNT : PacketAuth
{
	public Packet_REQ_ACHIEVE_PERMANENT_ACCOUNT()
	{
		CMD = "REQ_ACHIEVE_PERMANENT_ACCOUNT";
	}
}
