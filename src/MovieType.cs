/// <summary>
/// Two movie kinds: IntroFirstPhase is 0, IntroSecondPhase is 1, by declared order.
/// </summary>
public enum MovieType
{
    IntroFirstPhase,
    IntroSecondPhase,
}
