using UnityEngine;

/// <summary>
/// The game's rules and clocks.
/// </summary>
public class GameRule
{
    public static readonly GameRule instance = new GameRule();

    private static double _startSecond;
    private static float _startRealtime;

    /// <summary>
    /// Seconds since DateTime's zero point at the moment it was set (the server time at login).
    /// </summary>
    public static double startSecond
    {
        get { return _startSecond; }
        set
        {
            _startSecond = value;
            _startRealtime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// startSecond moved on by the time that has passed since it was set; before any login it
    /// counts from the start of the game.
    /// </summary>
    public static double totalSecond
    {
        get { return _startSecond + (Time.realtimeSinceStartup - _startRealtime); }
    }
}
