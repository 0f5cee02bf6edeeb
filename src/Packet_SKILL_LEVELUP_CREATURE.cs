/// <summary>
/// Packet for SKILL_LEVELUP_CREATURE carrying gene_code and skill_code strings.
/// </summary>
public class Packet_SKILL_LEVELUP_CREATURE : PacketAuth
{
	public string gene_code;

	public string skill_code;

	public Packet_SKILL_LEVELUP_CREATURE()
	{
		CMD = "SKILL_LEVELUP_CREATURE";
	}
}
