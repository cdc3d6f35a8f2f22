/*
 * Shared game types: level data nests arrays GroupForLevel → StoneSetForRemote → StoneSetInfo, and
 * enums cover rarity, stages, characters, collectables, effects, sounds, keys, input and stage
 * progress. Key requirements and stage states are power-of-two bit masks, while most other enums
 * count from 0, with trailing MAX or End members giving counts.
 */
using UnityEngine;

[System.Serializable]
public struct GroupForLevel
{
    [SerializeField]
    public StoneSetForRemote[] Groups;
    [SerializeField]
    private eTheme theme_type;
}

public enum RARITY
{
    Common = 0,
    Uncommon,
    Rare,
    Rarer,
    Epic,
    MostEpic,
    /// <summary>
    /// Never is pinned to 6, the value it would get anyway after MostEpic at 5; End is then 7, one
    /// past the last tier.
    /// </summary>
    Never = 6,
    End,
}

public enum StageType
{
    ST_NORMAL = 0,
    ST_BALLOON_KEY,
    ST_BALLOON_CHAR,
    ST_TIMER
}

[System.Serializable]
public struct StoneSetForRemote
{
    public StoneSetInfo[] StoneSets;
}



public enum eCharacterAcquireCondition
{
    Condition_Crain = 0,
    Condition_Balloon,
    Condition_PlayGame,
    Condition_ReachScore,
    Condition_ReachTotalScore,
    Condition_ContinueGame,
    Condition_GoldenEagle,
    Condition_JumpPerfectly
}

public enum eCharacterID
{
    Char_Chicken = 0,
    Char_Shrimp,
    Char_Clam,
    Char_Duck,
    Char_Frog,
    Char_Fish,
    Char_Monkey,
    Char_Corgi,
    Char_BlackPig,
    Char_Snake,
    Char_PinkFish,
    Char_YellowClam,
    Char_BoiledShrimp,
    Char_PinkBunny,
    Char_SnowMonkey,
    Char_BrownChicken,
    Char_BeigeSheep,
    Char_Bunny,
    Char_BlueFrog,
    Char_BlueSnake,
    Char_MallardDuck,
    Char_Sheep,
    Char_Pig,
    Char_Shark,
    Char_Shark_Baby,
    Char_Gangsi,
    Char_Grandma,
    Char_Ballerina,
    Char_Dino,
    Char_Box,
    /// <summary>
    /// Sentinels outside the character list: NONE is -2, below Char_Chicken's 0, and the other two
    /// take UFO.TYPE_COIN and UFO.TYPE_FAIL, which must be constant integers; equal values would
    /// alias names.
    /// </summary>
    NONE = -2, CID_None_For_Crain = UFO.TYPE_COIN, CID_MiniGame_failed = UFO.TYPE_FAIL,
}

public enum eCollectableItemType
{
    none = 0,
    coin,
    combo,
    character_i,
    character_ii,
    character_iii,
    key,
}

public enum eCommonEffect
{
    CE_Coin_Collection = 0,
    CE_Balloon_Combo,
    CE_Move_Score,
    CE_Collect_Key,
    CE_Landing,
    CE_Center_Hit,
    CE_Move_Blank_Score,
    CE_CollectCharacterItem,
    CE_Summon_Eagle,
    CE_Charging_Jump,
    CE_Level_Completed
}

public enum eCommonSound
{
    CS_Coin = 0,
    CS_Explosion,
    CS_Combo1,
    CS_Combo2,
    CS_Combo3,
    CS_Combo4,
    CS_Combo5,
    CS_Move_Score,
    CS_Collect_Key,
    CS_UI_Button_1,
    CS_UI_Button_2,
    CS_UI_Button_3,
    CS_CollectCharacterItem,
    CS_Eagle_Call,
    CS_Eagle_Level_Up,
    CS_Failed,
}

public enum eConditionalItemType
{
    COIT_Key_Sky = 0,
    COIT_Key_Forest,
    COIT_Key_Valley,
    COIT_Key_MAX
}

public enum eKeyItemRequirements
{
    /// <summary>
    /// Bit flags: combine with | and test with (mask &amp; flag) != 0; KIR_None (0) means no
    /// requirement.
    /// </summary>
    KIR_None = 0x00,
    KIR_CollectCoin = 0x01, //  It should collect N_Coin to get the key
    KIR_PlayGame    = 0x02, //  It should play game for N time
    KIR_Jump        = 0x04, //  It should jump N times to get the key.
    KIR_MaxCombo    = 0x08, //  It should get maximum combo N to get the key.
    KIR_Fifth       = 0x10, //  You have to complete level 5th
    KIR_Sixth       = 0x20, //  You have to complete level 6th
    KIR_KeyAcquired = 0x40, //  You have to acquire all theme keys to get the key
    /// <summary>
    /// Preset masks: Sky is 0x02|0x04 = 0x06, Forest adds coins for 0x07, Valley adds max combo for
    /// 0x0F.
    /// </summary>
    KIR_All_Sky = (KIR_PlayGame | KIR_Jump),
    KIR_All_Forest = (KIR_CollectCoin | KIR_PlayGame | KIR_Jump),
    KIR_All_Valley = (KIR_PlayGame | KIR_CollectCoin | KIR_Jump | KIR_MaxCombo),
}

public enum eMouseButtonState
{
    MBS_None = 0,
    MBS_Up,
    MBS_Down,
    MBS_HeldDown,
}

public enum eRandomItemType
{
    RIT_Coin = 0,
    RIT_KeyPiece,
    RIT_Character,
    RIT_MAX
}

public enum eStageLevelStates
{
    /// <summary>
    /// SLS_Locked is 0, the absence of every bit, so test it by equality rather than &amp;; e.g.
    /// Opened plus Combo1 is 0x05.
    /// </summary>
    SLS_Locked = 0,
    SLS_Opened                  = 0x0001,
    SLS_GetBonus                = 0x0002,   //  He got bonus, coin and character.
    SLS_Completed_Combo1        = 0x0004,
    SLS_Completed_Combo2        = 0x0008,
    SLS_Completed_Combo3        = 0x0010,
    SLS_Completed_Character     = 0x0020,
    SLS_Completed_Key           = 0x0040,
    SLS_Completed_Timer         = 0x0080,
}
