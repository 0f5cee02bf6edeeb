/// <summary>
/// How the lord and heroes are shown in menus: as the 3D model or as the illustration.
/// </summary>
public enum CreaturePortraitMode
{
    ModelView,
    IllustView,
}
