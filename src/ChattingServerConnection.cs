using System.Collections.Generic;

/// <summary>
/// Stand-in for the connection to the chat server (not a network client): it opens nothing, keeps
/// what it was asked to send (sentMessages; a channel join is a message with an empty text) and the
/// messages it is given as arriving from the server (Receive), and passes those on to OnReceive.
/// </summary>
public class ChattingServerConnection
{
    public delegate void DelegateReceive(ChattingMessage message);

    public string url;
    public long lordIdx = -1;
    public string nickName = string.Empty;
    public bool isConnected;

    public List<ChattingMessage> sentMessages = new List<ChattingMessage>();
    public List<ChattingMessage> receivedMessages = new List<ChattingMessage>();

    public event DelegateReceive OnReceive;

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

    /// <summary>
    /// A message arriving from the server.
    /// </summary>
    public void Receive(ChattingMessage message)
    {
        if (message == null)
            return;

        receivedMessages.Add(message);
        if (OnReceive != null)
            OnReceive(message);
    }
}
