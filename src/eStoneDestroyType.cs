/*
 * Two ways a stone is removed: vanishing (0) or falling (1).
 */
using UnityEngine;
using DG.Tweening;

public enum eStoneDestroyType
{
    SDT_Vanishing,
    SDT_Falling
}
