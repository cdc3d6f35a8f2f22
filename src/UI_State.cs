using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public enum UI_State
{
    /// <summary>
    /// None is -1, so a default-initialized value is Main, not None.
    /// </summary>
    None = -1,
    Main = 0,
    Game,     
    Play,       //$ for showing items
    Result,
    Setting,
    Pause,
    Character,
    Result_Continue,    //$ for showing ADS for continuing playing game
    Item,
    Result_Stage,
}
