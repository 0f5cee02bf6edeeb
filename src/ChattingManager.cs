using System.Collections.Generic;

/// <summary>
/// The lobby chat: the connection to the chat server (a stand-in, ChattingServerConnection) and
/// the latest lines of the world channel and of the player's guild channel, oldest first.
/// </summary>
public class ChattingManager
{
    public static ChattingManager instance = new ChattingManager();

    /// <summary>
    /// Lines kept per channel; older ones are dropped.
    /// </summary>
    public const int MaxMessageCount = 50;

    public ChattingServerConnection connection;

    public List<ChattingMessage> worldMessages = new List<ChattingMessage>();
    public List<ChattingMessage> guildMessages = new List<ChattingMessage>();

    /// <summary>
    /// The guild whose channel was joined, -1 when the player is in no guild.
    /// </summary>
    public long joinedGuildIdx = -1;

    public bool isInitialized;

    /// <summary>
    /// Starts the chat of the lord signed in (after the login, once NetworkManager has connected):
    /// forgets the lines of an earlier session, connects as the lord and joins the world channel
    /// and, for a guild member, the guild's channel.
    /// </summary>
    public void Init()
    {
        if (connection != null)
        {
            connection.OnReceive -= OnReceiveMessage;
            connection.Disconnect();
        }

        worldMessages.Clear();
        guildMessages.Clear();
        joinedGuildIdx = -1;

        LordData lordData = LordUserManager.instance.lordData;
        LordUser lordUser = LordUserManager.instance.lordUser;

        connection = new ChattingServerConnection();
        connection.OnReceive += OnReceiveMessage;
        connection.Connect(NetworkDefine.urlChatServer, lordData.lordID, lordUser.nickName);

        Join(ChattingChannel.World, -1);

        if (GuildSystemManager.instance.guildUserType != GuildUserType.NoMember)
        {
            long guildIdx = GuildSystemManager.instance.guilduserinfo.currentGuildIdx;
            if (Global.IsValidValue(guildIdx))
            {
                Join(ChattingChannel.Guild, guildIdx);
                joinedGuildIdx = guildIdx;
            }
        }

        isInitialized = true;
    }

    public List<ChattingMessage> GetMessages(ChattingChannel channel)
    {
        return channel == ChattingChannel.Guild ? guildMessages : worldMessages;
    }

    private void Join(ChattingChannel channel, long channelIdx)
    {
        ChattingMessage join = new ChattingMessage();
        join.channel = channel;
        join.channelIdx = channelIdx;
        join.lordIdx = connection.lordIdx;
        join.nickName = connection.nickName;
        join.time = UtilFunc.GetUtcNow();
        connection.Send(join);
    }

    /// <summary>
    /// Keeps a line from the server in its channel; a guild line of another guild than the one
    /// joined is not the player's.
    /// </summary>
    private void OnReceiveMessage(ChattingMessage message)
    {
        if (message.channel == ChattingChannel.Guild && message.channelIdx != joinedGuildIdx)
            return;

        List<ChattingMessage> messages = GetMessages(message.channel);
        messages.Add(message);
        if (messages.Count > MaxMessageCount)
            messages.RemoveRange(0, messages.Count - MaxMessageCount);
    }
}
