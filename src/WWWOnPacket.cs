/// <summary>
/// Called with the request's JSON and the server's decrypted reply once a packet is answered.
/// </summary>
public delegate void WWWOnPacket(string postString, string responseString);
