/// <summary>
/// Kind of creature illustration; IllustMini is its only member.
/// </summary>
public enum CreatureIllustType
{
    IllustMini,
}
