/// <summary>
/// Tutorial GUI objects, by the name of their resource.
/// </summary>
public enum TutorialGUIRes
{
    cover_screen,
}
