using System.Collections.Generic;

/// <summary>
/// Stand-in for the connection to the chat server (not a network client): it opens nothing, keeps
/// what it was asked to send (sentMessages; a channel join is a message with an empty text).
/// </summary>
public class ChattingServerConnection
{
    public string url;
    public long lordIdx = -1;
    public string nickName = string.Empty;
    public bool isConnected;

    public List<ChattingMessage> sentMessages = new List<ChattingMessage>();

    public void Connect(string url, long lordIdx, string nickName)
    {
        this.url = url;
        this.lordIdx = lordIdx;
        this.nickName = nickName;
        isConnected = true;
    }

    public void Disconnect()
    {
        isConnected = false;
    }

    /// <summary>
    /// Keeps the message as sent; nothing is sent while not connected.
    /// </summary>
    public bool Send(ChattingMessage message)
    {
        if (isConnected == false || message == null)
            return false;

        sentMessages.Add(message);
        return true;
    }

}
