/// <summary>
/// Request base types; PacketAuth extends PacketCmd with lord_idx (default -1) and access_code.
/// </summary>
public class PacketCmd
{
	public string	CMD; 
	public int		packet_no;
}

public class PacketAuth : PacketCmd
{
	public long		lord_idx = -1; 
	public string	access_code = string.Empty;
}
