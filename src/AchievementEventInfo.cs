/// <summary>
/// One event achievement as the server sends it in activate_event_achieve and
/// activate_process_achieve.
/// </summary>
public class AchievementEventInfo
{
}
