/// <summary>
/// Sub mission that restricts the attack team: a level limit, a required (special) hero or a
/// forbidden hero, depending on its subMissionType.
/// </summary>
public class SubSetOffensive : GameMissionEvent
{
    public int limitLevel;
    public int specialPlayerID;
    public int limitPlayerID;

    public int GetLimitLevel { get { return limitLevel; } }
    public int GetSpecialPlayerID { get { return specialPlayerID; } }
    public int GetLimitPlayerID { get { return limitPlayerID; } }
}
