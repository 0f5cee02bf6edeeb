/// <summary>
/// Sign of a combat power change: Win is a gain, Lose a loss.
/// </summary>
public enum CombatPowerSignType
{
    Equal,
    Win,
    Lose,
}
