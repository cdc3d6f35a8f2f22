/*
 * Serializable thresholds: play and jump counts for coins, plus total-coin and max-combo counts
 * for unlocking keys.
 */
using UnityEngine;

[System.Serializable]
public struct CoditionForGetCoin
{
    public int need_number_of_play;
    public int need_number_of_jump;
}

[System.Serializable]
public struct CoditionForUnlockKeys
{
    public int need_number_of_play;
    public int need_number_of_jump;
    public int need_number_of_total_coin;
    public int need_number_of_max_combo;
}
