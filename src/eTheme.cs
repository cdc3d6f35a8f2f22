/// <summary>
/// Worlds. Sky, Forest and Valley are 0, 1 and 2; a night theme's name contains its day theme's
/// name, which CharacterGenerator.IsSubTheme relies on.
/// </summary>
public enum eTheme
{
    Theme_Sky = 0,
    Theme_Forest,
    Theme_Valley,
    Theme_SkyNight,
    Theme_ForestNight,
    Theme_Normal,
}
