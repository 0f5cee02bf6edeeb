/// <summary>
/// Whose hero the hero info menu shows.
/// </summary>
public enum HeroMenuVisitType
{
    OwnCharacter,
    NotOwnCharcter,
    Visit,
}
