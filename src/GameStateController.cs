/*
 * Crain theme and game-state enums; Theme_Max (3) and GS_End (4) count preceding members.
 */
using UnityEngine;

public enum eCrainTheme
{
    Theme_Sky = 0,
    Theme_Forest,
    Theme_Valley,
    Theme_Max
}

public enum eGameState
{
    GS_UI = 0,
    GS_Play,
    GS_CrainGame,
    GS_FreeCoin,

    GS_End
}
