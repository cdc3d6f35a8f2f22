/*
 * Spawns collectable items on stepping stones ahead of the player, channel by channel, from
 * per-theme distance ranges set in the inspector and optionally overwritten from remote settings.
 * Start loads the remote values, indexes channels by item type and starts a once-per-second poll.
 * Each poll walks every channel's ranges for the current theme and, when the player nears a range,
 * starts a coroutine that splits it into 30-unit subranges and releases each one only when the
 * player is close. Each subrange coroutine picks positions, spawns pooled items and links combo
 * items into a chain ordered by z. Combo items are also kept in a list so their displayed count
 * and visibility can be updated together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConditionalItemSpawnInfo
{
    public eConditionalItemType _item_type;
    public GameObject _item_prefab;
    public float _offset_height;
    public eItemPlacementProperty _eItemPlacementProperty;
}

/// <summary>
/// One item channel. _SpawnRangeTheme is indexed by CurrentThemeIndex, so its entries must be
/// ordered to match that index. _allow_no_stone_spawn switches the position search to a mode that
/// can also place items where no stone lies below.
/// </summary>
[System.Serializable]
public class ItemSpawnChannel
{
    public eCollectableItemType _item_type;
    public GameObject _item_prefab;
    public float _offset_height;
    public eItemPlacementProperty _eItemPlacementProperty;
    public bool _allow_no_stone_spawn;
    public SpawnRangeInfo_theme[] _SpawnRangeTheme;
}

[System.Serializable]
public class SpawnRangeInfo_theme
{
    public eThemeItem _theme;
    public SpawnRangeInfo[] _spawn_range;
}
/// <summary>
/// A z band with an item count range. Counts are drawn with integer Random.Range, whose upper bound
/// is exclusive, so _spawn_count_max is never drawn unless it equals the minimum. IsCalled marks
/// that a spawn coroutine was started and IsSpawned that all of its subranges were released.
/// Neither flag is cleared in this class.
/// </summary>
[System.Serializable]
public class SpawnRangeInfo
{
    public int _distance_range_start;
    public int _distance_range_end;
    public int _spawn_count_min;
    public int _spawn_count_max;
    public int _spawn_stage_num;

    private bool _is_spawned = false;
    bool _is_called = false;
    public bool IsSpawned
    {
        get { return _is_spawned; }
        set { _is_spawned = value; }
    }

    public bool IsCalled
    {
        get { return _is_called; }
        set { _is_called = value; }
    }
}
public class ItemSpawnManager : Singleton_Destroy<ItemSpawnManager>
{
    [SerializeField]
    private bool _cheat_key_item = false;
    
    // conditional items, 조건 충족시에만 스폰되는 아이템들, 작은 열쇠, 후츠, 낙타등..
    [SerializeField]
    private ConditionalItemSpawnInfo[] _conditional_item_spawn_info;

    [SerializeField]
    private ItemSpawnChannel[] _item_spawn_channel;

    [HideInInspector]
    public event System.Action<bool> _event_show_combo_item;
    public void InvokeShowComboItems( bool show )
    {
        _event_show_combo_item.Invoke(show);
    }
    private void OnEnable()
    {
        _event_show_combo_item += SetComboItemVisibilityFlag;
    }
    private void OnDisable()
    {
        _event_show_combo_item -= SetComboItemVisibilityFlag;
    }
    private void SetComboItemVisibilityFlag(bool show)
    {
        _show_combo_item = show;
    }

    private Transform _player;
    /// <summary>
    /// Serves as three separate limits: how far ahead of the player a subrange may start, the
    /// forward window of the stone search, and the retry cap in GenerateItemInRange. It is also the
    /// fixed combo count on balloon stages.
    /// </summary>
    private const int MAX_SPAWN_DISTANCE_FROM_PLAYER = 10;
    private const int SPAWN_RANGE_UNIT = 30;
    /// <summary>
    /// Combo items spawned or registered here. RemoveItemFromList takes entries out, and
    /// UpdateComboItem skips entries whose objects were already destroyed.
    /// </summary>
    private List<GameObject> _combo_items = new List<GameObject>();
    private bool _show_combo_item = true;

    public static ItemSpawnManager Instance
    {
        get
        {
            return InstanceBase;
        }
    }
    /// <summary>
    /// Looks up the object tagged Player on first use and caches its transform. It returns null
    /// while no such object exists, and callers test it as a bool.
    /// </summary>
    private Transform Player
    {
        get
        {
            if (_player == null && GameObject.FindGameObjectWithTag("Player") != null)
            {
                _player = GameObject.FindGameObjectWithTag("Player").transform;                
            }
            return _player;
        }
    }

    private void Start()
    {
        InitSpawnRangeInfo();
        InitCollectableItemInfoDictionary();
        StartCoroutine(UpdateLazy_CheckPlayerPositionForItemSpawning());
    }

    private Dictionary<eCollectableItemType, ItemSpawnChannel> _dic_collectable_item = new Dictionary<eCollectableItemType, ItemSpawnChannel>();
    public Dictionary<eCollectableItemType, ItemSpawnChannel> DicCollectableItem
    {
        get { return _dic_collectable_item; }
    }
    /// <summary>
    /// Maps each item type to its channel for the position search. Dictionary.Add throws on a
    /// duplicate key, so every channel needs a distinct _item_type.
    /// </summary>
    private void InitCollectableItemInfoDictionary()
    {
        for (int i = 0; i < _item_spawn_channel.Length; i++)
        {
            _dic_collectable_item.Add(_item_spawn_channel[i]._item_type, _item_spawn_channel[i]);
        }
    }

    /// <summary>
    /// Chooses which _SpawnRangeTheme entry every channel uses. Stage mode maps to Theme_Stage. The
    /// two night themes fold onto indices 1 and 0, and any other theme passes its eTheme value
    /// through as the index.
    /// </summary>
    public int CurrentThemeIndex
    {
        get
        {
            if ( DataManager.Instance.IsStageMode())
            {
                return (int)eThemeItem.Theme_Stage;
            }

            eTheme theme_type = LevelManager.Instance.GetCurrentThemeType();
            // eTheme 아이템 순서 != Item 테마 설정 순서, Item의 테마 설정값이 eTheme안의 night속성이 하부 속성에 존재함.
            // 아이템 테마 3단계 (Theme_SkyNight , Theme_ForestNight)
            // 순서대로 0 , 1 로 리턴
            if(theme_type == eTheme.Theme_ForestNight)
            {
                return 1;
            }
            else if(theme_type == eTheme.Theme_SkyNight)
            {
                return 0;
            }

            return (int)theme_type;
        }
    }
    /// <summary>
    /// Does nothing unless remote settings are enabled and the device is online. Each field is read
    /// from a key built from item type, field name, range index and theme; for example, the coin
    /// channel's first Theme_Stage range reads coin_spawn_count_min_0_Theme_Stage. The values
    /// overwrite the inspector ones in place. _spawn_stage_num is not touched.
    /// </summary>
    private void InitSpawnRangeInfo()
    {
        if( GameDynamics.Instance.UseRemoteSetting == false)
        {
            return;
        }

        for (int i = 0; i < _item_spawn_channel.Length; i++)
        {
            string item_name = _item_spawn_channel[i]._item_type.ToString();
            for(int j = 0; j < _item_spawn_channel[i]._SpawnRangeTheme.Length; j++)
            {
                SpawnRangeInfo[] info_array = _item_spawn_channel[i]._SpawnRangeTheme[j]._spawn_range;

                // 아이템 테마
                string item_theme = "_" + _item_spawn_channel[i]._SpawnRangeTheme[j]._theme.ToString();
                if(Util.IsInternetOnline)
                {
                    for (int range_index = 0; range_index < info_array.Length; range_index++)
                    {
                        string key;
                        key = item_name + "_distance_range_start_" + range_index.ToString() + item_theme;
                        info_array[range_index]._distance_range_start = RemoteSettings.GetInt(key);
                        
                        key = item_name + "_spawn_count_min_" + range_index.ToString() + item_theme;
                        info_array[range_index]._spawn_count_min = RemoteSettings.GetInt(key);
                        
                        key = item_name + "_spawn_count_max_" + range_index.ToString() + item_theme;
                        info_array[range_index]._spawn_count_max = RemoteSettings.GetInt(key);

                        key = item_name + "_distance_range_end_" + range_index.ToString() + item_theme;
                        info_array[range_index]._distance_range_end = RemoteSettings.GetInt(key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls once per second rather than every frame. Spawning runs only during GS_Play, outside
    /// the tutorial and once a player exists.
    /// </summary>
    IEnumerator UpdateLazy_CheckPlayerPositionForItemSpawning()
    {
        // check player position once every second (lazy evaluation)
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            if (GameManager.Instance.gameState == eGameState.GS_Play && !TutorialManager.Instance.IsTutorialOn && Player)
            {
                GenerateItems();
            }
        }
    }

    void GenerateItems()
    {
        int itemInfoArrayLength = _item_spawn_channel.Length;
        for (int i = 0; i < itemInfoArrayLength; i++)
        {
            GenerateItemForChannel(i);
        }
    }

    /// <summary>
    /// Channels with no theme entries are skipped. In stage mode the range fields are rewritten on
    /// every poll: normal and timer stages stretch the end to the stage end, timer stages zero the
    /// combo counts, and balloon stages give combos the band 0 to 10 with 10 items and zero out
    /// coins. IsCalled blocks a second coroutine for a range while the first is still releasing
    /// subranges, and IsSpawned blocks it afterwards.
    /// </summary>
    void GenerateItemForChannel(int channel)
    {
        ItemSpawnChannel info= _item_spawn_channel[channel];

        if ( info._SpawnRangeTheme.Length <= 0)
        {
            return;
        }

        SpawnRangeInfo[] spawnInfoArray = info._SpawnRangeTheme[CurrentThemeIndex]._spawn_range;
        int spawnInfoArrayLength = spawnInfoArray.Length;
        for (int i = 0; i < spawnInfoArrayLength; i++)
        {
            SpawnRangeInfo spawnInfo = spawnInfoArray[i];
            
            if(CurrentThemeIndex == (int)eThemeItem.Theme_Stage)
            {
                if(LevelManager.Instance.GetStageInfo(0).stage_type == StageType.ST_NORMAL)
                {
                    spawnInfo._distance_range_end = (int)LevelManager.Instance.GetSteppingStoneManager().GetStageEndPos();
                }
                else if(LevelManager.Instance.GetStageInfo(0).stage_type == StageType.ST_TIMER)
                {
                    spawnInfo._distance_range_end = (int)LevelManager.Instance.GetSteppingStoneManager().GetStageEndPos();
                    if(info._item_type == eCollectableItemType.combo)
                    {
                        spawnInfo._spawn_count_min = 0;
                        spawnInfo._spawn_count_max = 0;
                    }
                }
                else if(LevelManager.Instance.GetStageInfo(0).stage_type == StageType.ST_BALLOON_CHAR || LevelManager.Instance.GetStageInfo(0).stage_type == StageType.ST_BALLOON_KEY)
                {
                    // The count draw Random.Range(10, 10) gives 10, but the band is only 10 long,
                    // so GenerateItemForSpawnRange caps it at 9 items.
                    if(info._item_type == eCollectableItemType.combo)
                    {
                        spawnInfo._distance_range_start = 0;
                        spawnInfo._distance_range_end = MAX_SPAWN_DISTANCE_FROM_PLAYER;
                        spawnInfo._spawn_count_min = MAX_SPAWN_DISTANCE_FROM_PLAYER;
                        spawnInfo._spawn_count_max = MAX_SPAWN_DISTANCE_FROM_PLAYER;
                    }
                    else if(info._item_type == eCollectableItemType.coin)
                    {
                        // With a zero-length band the coroutine gets zero subranges, so it marks
                        // the range spawned at once without placing anything.
                        spawnInfo._distance_range_start = 0;
                        spawnInfo._distance_range_end = 0;
                        spawnInfo._spawn_count_min = 0;
                        spawnInfo._spawn_count_max = 0;
                    }
                }
            }

            if ( spawnInfo.IsSpawned )
            {
                continue;
            }

            if ( spawnInfo.IsCalled )
            {
                continue;
            }

            if ( IsPlayerCloseToTheNextSpawnRange( channel, i ) )
            {
                StartCoroutine(GenerateItemForSpawnRange( spawnInfo, info._item_prefab, info._item_type, info._offset_height ) );

                spawnInfo.IsCalled = true;
            }
        }
    }
    /// <summary>
    /// Reports whether any Theme_Stage range of the combo channel names this stage through a
    /// positive _spawn_stage_num. Ranges left at zero or below never match.
    /// </summary>
    public bool IsCharacterStage( int stage_num )
    {
        // get item type info
         int itemInfoArrayLength = _item_spawn_channel.Length;

         ItemSpawnChannel info = null;

         for (int i = 0; i < itemInfoArrayLength; i++)
         {
            info = _item_spawn_channel[i];
            if ( info._item_type == eCollectableItemType.combo)
            {
                break;
            }
         }

         if( info != null )
         {
            SpawnRangeInfo[] spawnInfoArray = info._SpawnRangeTheme[(int)eThemeItem.Theme_Stage]._spawn_range;
            int spawnInfoArrayLength = spawnInfoArray.Length;
            
            for (int i = 0; i < spawnInfoArrayLength; i++)
            {
                SpawnRangeInfo spawnInfo = spawnInfoArray[i];

                if ( spawnInfo._spawn_stage_num > 0)
                {
                    if( spawnInfo._spawn_stage_num == stage_num)
                    {
                        return true;
                    }
                }
            }

            return false;
         }
         else
         {
            return false;
         }
    }
    
    /// <summary>
    /// Exclusive items close the stone to any further item. Any other property marks the stone as
    /// holding an item, which blocks later Exclusive items but not Multiple ones.
    /// </summary>
    void UpdateItemPlacementStateOfStone( eItemPlacementProperty item_placement_prop, SteppingStone stone )
    {
        if( item_placement_prop == eItemPlacementProperty.IPP_Exclusive )
        {
            stone.ItemPlacementState = eItemPlacementState.IPS_NoMoreItem;
        }
        else
        {
            stone.ItemPlacementState = eItemPlacementState.IPS_HasItem;
        }
    }


	/// <summary>
	/// True once the player's z passes 20 units before the range start. For a range starting at
	/// 100, that means z above 80.
	/// </summary>
	bool IsPlayerCloseToTheNextSpawnRange( int ItemSpawnIndex , int nextInfoIndex )
	{
		return ( ( Player.position.z ) > ( _item_spawn_channel[ItemSpawnIndex]._SpawnRangeTheme[CurrentThemeIndex]._spawn_range[nextInfoIndex]._distance_range_start - 20 ) );
	}

    /// <summary>
    /// Scans every SteppingStone in the scene and takes the first one, in the order the search
    /// returns them, that allows items, lies strictly between the two z values and can take this
    /// item type. It updates that stone's placement state. It returns Vector3.zero when no stone
    /// fits, and callers treat a z of zero as failure.
    /// </summary>
    public Vector3 FindNearestEmptyStonePositionBetweenZ( int fromZ, int toZ, eCollectableItemType type )
    {
        var steppingStones = FindObjectsOfType<SteppingStone>();
        int steppingStonesLength = steppingStones.Length;
        for( int i = 0; i < steppingStonesLength; i++ )
        {
            if (!steppingStones[i].AllowItemGenerator) continue;

            if (steppingStones[i].transform.position.z > fromZ && steppingStones[i].transform.position.z < toZ)
            {
                if (DicCollectableItem[type]._eItemPlacementProperty == eItemPlacementProperty.IPP_Multiple
                    || steppingStones[i].ItemPlacementState == eItemPlacementState.IPS_Empty )
                {
                    UpdateItemPlacementStateOfStone(DicCollectableItem[type]._eItemPlacementProperty, steppingStones[i]);

                    return steppingStones[i].transform.position;
                }
            }
        }
        return Vector3.zero;
    }

	/// <summary>
	/// Draws a z in [start, end) and searches from there up to 10 units further, cut off at end.
	/// For start 100, end 130 and a draw of 125, the window is 125 to 130.
	/// </summary>
	Vector3 FindAvailableSpawnPositionZ( int start, int end, eCollectableItemType type )
	{
		int spawnPosZ = Random.Range( start, end );

        int nearestStonesStartZ = spawnPosZ;
        int nearestStonesEndZ = spawnPosZ + MAX_SPAWN_DISTANCE_FROM_PLAYER;
        if (nearestStonesEndZ > end)
        {
            nearestStonesEndZ = end;
        }

        return FindNearestEmptyStonePositionBetweenZ(nearestStonesStartZ, nearestStonesEndZ, type);
	}

    /// <summary>
    /// Accepts the drawn z whether or not a stone lies below. It fails only when the stone below
    /// refuses items, or when an Exclusive item meets a non-empty stone. The result carries z
    /// alone, with x and y at zero, whereas the stone search returns the stone's full position.
    /// </summary>
    Vector3 FindAvailableSpawnPositionZ_AllowNoStone(int start, int end , eCollectableItemType type)
    {
        int spawnPosZ = Random.Range(start, end);
        GameObject stonesUnderMe = Util.GetStoneBelow(spawnPosZ);

        if (stonesUnderMe != null)
        {
            SteppingStone steppingStone = stonesUnderMe.GetComponent<SteppingStone>();
            if ( !steppingStone.AllowItemGenerator )
            {
                return Vector3.zero;
            }

            if( DicCollectableItem[type]._eItemPlacementProperty == eItemPlacementProperty.IPP_Exclusive
                && ( steppingStone.ItemPlacementState != eItemPlacementState.IPS_Empty) )
            {
                return Vector3.zero;
            }

            UpdateItemPlacementStateOfStone(DicCollectableItem[type]._eItemPlacementProperty, steppingStone);    
        }

        return new Vector3(0, 0, spawnPosZ);
    }

    private Vector3 FindSpawnPositionZ( int start, int end, eCollectableItemType type )
    {
        ItemSpawnChannel info = DicCollectableItem[type];

        if (info._allow_no_stone_spawn)
        {
            return FindAvailableSpawnPositionZ_AllowNoStone(start, end, type);
        }
        else
        {
            return FindAvailableSpawnPositionZ(start, end, type);
        }
    }
    /// <summary>
    /// Caps the drawn count at one less than the band length. The sorted random z values only
    /// decide how many items each subrange tries to place; the stone search picks the actual
    /// positions. Subranges are released in order, each one waiting until the previous subrange's
    /// end (the band start for the first) is within 10 units of the player. For a band 100 to 170
    /// the subranges are 100-130, 130-160 and 160-170, released when the player reaches z 90, 120
    /// and 150.
    /// </summary>
    IEnumerator GenerateItemForSpawnRange( SpawnRangeInfo spawnInfo, GameObject itemPrefab, eCollectableItemType type, float offsetY )
    {
        int target_item_count = Random.Range(spawnInfo._spawn_count_min, spawnInfo._spawn_count_max);
        int range_distance = spawnInfo._distance_range_end - spawnInfo._distance_range_start;
        if ( target_item_count >= range_distance )
        {
            target_item_count = range_distance - 1;
        }

        List< int > item_position_list = new List<int>();
        {
            for (int i = 0; i < target_item_count; i++)
            {
                item_position_list.Add( Random.Range(spawnInfo._distance_range_start, spawnInfo._distance_range_end) );
            }
        }
        
        item_position_list.Sort();

        int subrange_count = Mathf.CeilToInt( (float)range_distance / SPAWN_RANGE_UNIT );

        int subrange_end = spawnInfo._distance_range_start;
        int subrange_length = SPAWN_RANGE_UNIT;

        for( int i = 0; i < subrange_count; i++ )
        {
            while(subrange_end - Player.position.z > MAX_SPAWN_DISTANCE_FROM_PLAYER)
            {
                yield return null;
            }

            int subrange_start = spawnInfo._distance_range_start + i * SPAWN_RANGE_UNIT;
            if (i == subrange_count - 1)
            {
                subrange_length = spawnInfo._distance_range_end - subrange_start;
            }

            subrange_end = subrange_start + subrange_length;

            StartCoroutine( GenerateItemInRange(subrange_start, subrange_end, itemPrefab, type, offsetY, item_position_list ));
        }

        spawnInfo.IsSpawned = true;
    }
    
    /// <summary>
    /// Tries to place one item for each list entry that falls in [start, end). Each search runs one
    /// frame apart and is repeated while it fails or lands on an integer z already used in this
    /// subrange. The dictionary is local, so the no-overlap rule and the combo chain cover this
    /// subrange alone.
    /// </summary>
    IEnumerator GenerateItemInRange(int start, int end, GameObject itemPrefab, eCollectableItemType type, float offsetY, List< int > item_position_list )
    {
        // maintain a dictionary that stores where the items are positioned, so that they don't overlap
        Dictionary<int, GameObject> item_positions = new Dictionary<int, GameObject>();

        int trial_count = 0;

        // Spawn Items
        int item_position_list_count = item_position_list.Count;
        for ( int i = 0; i < item_position_list_count; i++ )
        {
            if ( item_position_list[i] < start || item_position_list[i] >= end )
            {
                continue;
            }

            trial_count = 0;
            Vector3 pos;
            
            do
            {
                pos = FindSpawnPositionZ(start, end, type);
             
                // trial_count 0 through 10 pass this check, so the twelfth search gives up on the
                // entry even if it succeeded.
                if ( trial_count++ > MAX_SPAWN_DISTANCE_FROM_PLAYER )
                {
                    pos.z = 0;
                    break;
                }

                yield return null;

            }while (pos.z == 0 || item_positions.ContainsKey( Mathf.RoundToInt( pos.z ) ) );

            // Zero is the failure marker, so a real position at z zero is never used.
            if ( pos.z == 0 )
            {
                continue;
            }

            // Lifts the item above the found position. For a stone result this starts from the
            // stone's height; for a no-stone result y starts at zero.
            pos.y += 0.5f + offsetY;
            
            GameObject goItem = PoolMan.Instance.SpawnItem(itemPrefab, pos, Quaternion.identity);

            goItem.GetComponent<Item>().OffsetFromStoneBase = new Vector3(0, 0.5f + offsetY, 0);

            if ( type == eCollectableItemType.combo)
            {
                // combo item specific task
                _combo_items.Add( goItem );
                // A new combo item takes the player's current combo bonus unit as its displayed
                // count and the manager's current visibility flag.
                Item_Combo item_combo = goItem.GetComponent<Item_Combo>();
                item_combo.UpdateComboCount(Player.GetComponent<ControllerJumper>().CurrentComboBonusUnit);
                goItem.GetComponentInChildren<Renderer>().enabled = _show_combo_item;
            }

            item_positions.Add( Mathf.RoundToInt(pos.z), goItem);

            yield return null;
        }

        if( type == eCollectableItemType.combo)
        {
            UpdateItem_Combo( item_positions );
        }
    }

    public void AddToComboItemList( GameObject go_item )
    {
        _combo_items.Add(go_item);
    }

    /// <summary>
    /// Sorts the z keys and points each combo item at the one just before it; the lowest gets null.
    /// For items at 105, 112 and 120, the item at 112 links to 105 and the item at 120 links to
    /// 112.
    /// </summary>
    public void UpdateItem_Combo( Dictionary<int, GameObject> dic_item )
    {
        List<int> list_position = new List<int>( dic_item.Keys );
        list_position.Sort();

        GameObject go_item_prev = null;

        int list_position_count = list_position.Count;
        for (int i = 0; i < list_position_count; i++)
        {
            int position = list_position[i];

            Item_Combo item_combo = dic_item[position].GetComponent<Item_Combo>();

            item_combo.PreviousComboItem = go_item_prev;
            go_item_prev = dic_item[position];
        }
    }

    public void RemoveItemFromList( GameObject go_item )
    {
        _combo_items.Remove(go_item);
    }

    public void UpdateComboItem( int count )
    {
        foreach( GameObject go in _combo_items)
        {
            if ( go )
            {
                Item_Combo ic = go.GetComponent<Item_Combo>();
                ic.UpdateComboCount( count );
            }
        }
    }

    // does combo break happen? => call this method whenever combo count is increased
    public bool IsComboBroken()
    {
        // Checks every combo item in the scene, tracked or not, and reports whether any sits more
        // than half a unit behind the player's z.
        Item_Combo[] items_combo = FindObjectsOfType<Item_Combo>();
        int items_comboLength = items_combo.Length;

        for (int i = 0; i < items_comboLength; i++)
        {
            if (items_combo[i].transform.position.z < Player.position.z - 0.5f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Despawns the same set that IsComboBroken detects, taking each one out of the tracked list
    /// first.
    /// </summary>
    public void RemoveComboItemBehindPlayer()
    {
        Item_Combo[] items_combo = FindObjectsOfType<Item_Combo>();
        int items_comboLength = items_combo.Length;

        for (int i = 0; i < items_comboLength; i++)
        {
            if (items_combo[i].transform.position.z < Player.position.z - 0.5f)
            {
                RemoveItemFromList(items_combo[i].gameObject);
                PoolMan.Instance.DespawnItem(items_combo[i].gameObject);
            }
        }
    }
    /// <summary>
    /// Probes with a growing stride: a random base of 7 to 14, and each of the 20 steps adds one
    /// more than the last. From 100 with base 7, the probes are 107, 115, 124 and so on. It returns
    /// the first usable stone's position after updating that stone's state, or a vector with z of
    /// -1 if no probe hits.
    /// </summary>
    Vector3 FindNearestStoneZ(float startPosZ, eItemPlacementProperty placement)
    {
        Vector3 retVec = new Vector3(0, 0, -1);
        float range = startPosZ;
        int spawnRangeRandVal = Random.Range(7, 15);
        int spawnRangeEnd = spawnRangeRandVal + 20;

        for (int i = spawnRangeRandVal; i < spawnRangeEnd; i++)
        {
            range += i;
            GameObject stonesUnderMe = Util.GetStoneBelow(range);

            if (stonesUnderMe != null)
            {
                SteppingStone steppingStone = stonesUnderMe.GetComponent<SteppingStone>();

                if (placement == eItemPlacementProperty.IPP_Exclusive && (steppingStone.ItemPlacementState != eItemPlacementState.IPS_Empty) )
                {
                    continue;
                }

                retVec = stonesUnderMe.transform.position;
                UpdateItemPlacementStateOfStone(placement, steppingStone);
                break;
            }
        }

        return retVec;
    }
}
