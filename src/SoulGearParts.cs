/// <summary>
/// Soul gear slot of a hero; slots are numbered from 1, so a hero has parts 1 to 3.
/// </summary>
public enum SoulGearParts
{
    None = 0,
    Part1 = 1,
    Part2 = 2,
    Part3 = 3,
}
