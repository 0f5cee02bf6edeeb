/// <summary>
/// Which attack team the hero inventory filter shows; All shows every hero.
/// </summary>
public enum AttackTeamList
{
    All,
}
