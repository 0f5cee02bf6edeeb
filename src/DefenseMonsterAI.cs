/// <summary>
/// The AI of a defense dungeon monster: it heads for the tile it has to reach. isFindTargetTile is
/// set once it has found that tile, and a restore sets it straight away.
/// </summary>
public class DefenseMonsterAI : CharactersAI
{
    public bool isFindTargetTile;

    public DefenseMonsterAI(Character owner) : base(owner)
    {
    }
}
