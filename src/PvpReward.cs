/// <summary>
/// A row of the PVP season reward table; the description lists its rewards joined by " + ".
/// </summary>
public class PvpReward
{
    public string description;
}
