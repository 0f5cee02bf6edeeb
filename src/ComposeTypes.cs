/// <summary>
/// Creature compose kinds; ComposeDirectManager directs rebirth and awakening only.
/// </summary>
public enum ComposeTypes
{
    CreatureRebirth,
    CreatureAwakening,
    CreatureLimitBreak,
}
