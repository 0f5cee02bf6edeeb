/// <summary>
/// Base of every server reply: the command it answers and its error number (0 on success).
/// </summary>
public class ResultPacket
{
    public string CMD;
    public int ERROR;
}
