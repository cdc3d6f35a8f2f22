/*
 * Serializable rarity and stone set type pair; defaults are Never and normalstone.
 */
using UnityEngine;

[System.Serializable] 
public class StoneSetInfo
{
    public RARITY R;
    public eStoneSetType type;

    public StoneSetInfo()
    {
        R = RARITY.Never;
        type = eStoneSetType.normalstone;
    }

}
