/*
 * Serializable integer prices and coin values for the Crain game.
 */
using System;
using UnityEngine;

[Serializable]
public struct CrainGoodsInfo
{
    public int _coin_for_crain_game;
    public int _value_of_coin_item;
    public int _coin_for_continue_crain_game;
}
