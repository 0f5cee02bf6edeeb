using System;

public enum ChattingChannel
{
    World,
    Guild,
}

/// <summary>
/// One chat line of a channel: who wrote it and what. For a guild line, channelIdx is the guild.
/// </summary>
public class ChattingMessage
{
    public ChattingChannel channel;
    public long channelIdx = -1;
    public long lordIdx = -1;
    public string nickName = string.Empty;
    public string message = string.Empty;
    public DateTime time;
}
