//==================================================================//
/// Result Packet :: GET_MY_READ_SUB_STORY_INFO
/// 읽은 서브 스토리
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_READ_SUB_STORY_INFO : ResultPacket
{
    /// <summary>
    /// Read sub stories as ReadSubStoryInfo entries; this result carries nothing else beyond
    /// ResultPacket's own members.
    /// </summary>
    public List<ReadSubStoryInfo> read_sub_stories;
}
