/// <summary>
/// Keys of the guild section of the string table (StringTableManager.GetGuildText).
/// </summary>
public enum GuildText
{
    GuildName,
    GuildChangeName,
    GuildChangeNameDesc,
    GuildNameChangeConfirm,
    GuildNameChangeSuccess,
    NotFoundGuildList,
    GuildBuildNotEnoughStatge,
}
