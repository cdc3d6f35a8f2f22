using UnityEngine;

public enum eItemPlacementProperty
{
    IPP_Exclusive = 0,      //***< it means only one instance can be shown
    IPP_Multiple
}

public enum eItemPlacementState
{
    /// <summary>
    /// IPS_Empty is 0, so a default-initialized value reads as empty.
    /// </summary>
    IPS_Empty = 0,
    IPS_HasItem,
    IPS_NoMoreItem,
}
