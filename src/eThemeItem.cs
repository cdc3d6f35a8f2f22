/// <summary>
/// Slots of ItemSpawnChannel._SpawnRangeTheme: one per eTheme value, then the stage mode's own.
/// </summary>
public enum eThemeItem
{
    Theme_Sky = 0,
    Theme_Forest,
    Theme_Valley,
    Theme_SkyNight,
    Theme_ForestNight,
    Theme_Normal,
    Theme_Stage,
}
