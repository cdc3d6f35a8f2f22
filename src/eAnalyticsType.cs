/// <summary>
/// Lists the analytics event identifiers, 54 members whose values run implicitly from E_LOGO at 0
/// to F_LEVEL_END at 53 in declaration order. Names are grouped by prefixes such as E_, I_, B_, R_,
/// ADS_ and F_. Because no value is pinned, inserting or removing a member shifts every later
/// value, which changes any identifier stored or reported as an integer.
/// </summary>
public enum eAnalyticsType
{
    E_LOGO = 0,
    E_MAIN_MENU,
    I_CHARACTERS,
    I_TOP_SCORE,
    I_TOTAL_COINS,

    B_GAME_START,

    B_CHARACTER_SELECT,
    B_CRAINGAME,
    E_CHARACTER_SELECT,
    B_RANDOM,

    R_SELECTED_CHARACTER,

    E_GAME,
    I_JUMPED_DISTANCE,
    I_BONUS_POINT,
    I_TOTAL_SCORE,
    I_ADDED_COIN_GAMEPLAY,

    E_GAME_RESULT,

    B_SETTING,

    B_SHARING,

    B_FREE_COIN,
    B_FREE_COIN_BY_VIDEO,
    E_FREE_COIN,

    B_BACKBUTTON_FREECOIN,
    R_ADDED_COIN_FREECOIN,

    E_SETTING,
    B_SOUND_SETTING,
    B_GAME_CENTER,
    B_GOOGLE_PLAY,
    E_SOUND_SETTING,

    B_SOUND_ON,
    B_SOUND_OFF,

    E_VIDEO_ADS,
    B_VIDEO_ADS_CANCEL,
    B_ADDED_COIN_VIDEO_ADS,

    E_CRAINGAME,
    B_BACKBUTTON_CRAINGAME,
    B_CRAINGAME_START,
    R_ADDED_CHARACTER_CRAINGAME,

    B_GAME_CONTINUE_ADS,
    B_GAME_CONTINUE_ADS_CANCEL,
    B_GAME_CONTINUE_COMPLATED,

    B_CRAINGAME_CONTINUE_ADS,
    B_CRAINGAME_CONTINUE_ADS_CANCEL,
    B_CRAINGAME_CONTINUE_COMPLATED,
    
    I_RIDE_EAGLE_LEVEL,
    ADS_RIDE_EAGLE,
    
    ADS_USE_HELP_LINE,
    
    ADS_CONTINUE_GAME,

    ADS_PLAY_LOCKED_CHARACTER,

    ADS_CONTINUE_CRANEGAME,

    ADS_GET_COIN,

    E_GAME_DEATH,   //  Game Ended because of player's death

    F_LEVEL_START,
    F_LEVEL_END,
}
