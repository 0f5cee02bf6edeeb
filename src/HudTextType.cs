/// <summary>
/// Kind of floating text over a character; also the index of its prefab in the HUD text list.
/// </summary>
public enum HudTextType
{
    SystemMessage,
}
