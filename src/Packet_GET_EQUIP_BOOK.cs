/// <summary>
/// Packet for GET_EQUIP_BOOK carrying long first_book_idx, last_book_idx and equip_book_length.
/// </summary>
public class Packet_GET_EQUIP_BOOK : PacketAuth
{
	public long last_book_idx;

	public long first_book_idx;

	public long equip_book_length;

	public Packet_GET_EQUIP_BOOK()
	{
		CMD = "GET_EQUIP_BOOK";
	}
}
