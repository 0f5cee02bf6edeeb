/// <summary>
/// Country of a cash purchase, sent to the shop server as a number (country). The uses name no
/// country; -1 is the server's "not supplied" (Packet_CHANGE_COUNTRY).
/// </summary>
public enum SFWCountry
{
    None = -1,
}
