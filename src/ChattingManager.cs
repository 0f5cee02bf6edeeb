/// <summary>
/// The lobby chat: the connection to the chat server (a stand-in, ChattingServerConnection) and
/// the channels joined.
/// </summary>
public class ChattingManager
{
    public static ChattingManager instance = new ChattingManager();

    public ChattingServerConnection connection;

    /// <summary>
    /// The guild whose channel was joined, -1 when the player is in no guild.
    /// </summary>
    public long joinedGuildIdx = -1;

    public bool isInitialized;

    /// <summary>
    /// Starts the chat of the lord signed in (after the login, once NetworkManager has connected):
    /// connects as the lord and joins the world channel and, for a guild member, the guild's
    /// channel.
    /// </summary>
    public void Init()
    {
        if (connection != null)
        {
            connection.Disconnect();
        }

        joinedGuildIdx = -1;

        LordData lordData = LordUserManager.instance.lordData;
        LordUser lordUser = LordUserManager.instance.lordUser;

        connection = new ChattingServerConnection();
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
}
