/// <summary>
/// Packet for TERMS_CONDITIONS with site_user_id; tnc_num defaults to 1.
/// </summary>
public class Packet_TERMS_CONDITIONS : PacketAuth
{
	public string site_user_id;

	public int tnc_num = 1;

	public Packet_TERMS_CONDITIONS()
	{
		CMD = "TERMS_CONDITIONS";
	}
}
