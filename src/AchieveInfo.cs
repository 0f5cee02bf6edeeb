/// <summary>
/// One achievement of an achievement list reply: acv_code is its hex code (the first of six digits
/// is its tab, an AchievementType), acv_count the progress counted, is_complete whether it is
/// completed, is_reward whether its reward was taken already.
/// </summary>
public class AchieveInfo
{
    public string acv_code;
    public int acv_count;
    public bool is_complete;
    public bool is_reward;
}
