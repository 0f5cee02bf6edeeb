/// <summary>
/// Side that holds a turn in a battle.
/// </summary>
public enum GameCampType
{
    User,
    Player,
    Opponent0,
    System0,
    MapObject,
}
