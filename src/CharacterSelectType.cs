/*
 * Groups the serializable GameObject references for one character-selection slot's states: no
 * money, buy, select, balloons, ad play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct CharacterSelectType
{
    public GameObject goNoMoney;
    public GameObject goBuy;
    public GameObject goSelect;
    public GameObject goBalloon_locked;
    public GameObject goBalloon_unlocked;
    public GameObject goPlayByAds;
}
