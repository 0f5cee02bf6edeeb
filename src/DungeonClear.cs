/// <summary>
/// The player's clear record of one dungeon (DungeonManager, DungeonInfinityManager):
/// dungeonScore is the best score, scoreGrade the best grade (a smaller number is better).
/// </summary>
public class DungeonClear
{
    public int dungeonID;
    public int dungeonScore;
    public int scoreGrade;
    public int clearCount;
}
