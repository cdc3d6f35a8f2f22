/*
 * Spawns background units ahead of the object tagged Player, checking once per second. Each
 * channel records the z of its most recently placed unit. When that z is within _show_distance of
 * the player, GenerateChannel picks a prefab, spawns it from PoolMan at x 0 and y _height_offset,
 * and advances the channel's next z by the channel length. BGUnit later returns each unit to the
 * pool once the player is past it.
 */
using UnityEngine;
using System.Collections;
using System. Collections. Generic ;

public class BGGenerator : MonoBehaviour {
    
    [SerializeField]
    private float _height_offset;
    [SerializeField]
    private BGChannel[] _BG_Channels;
    [Tooltip ( "don't let back ground unit have the same type of neighbor.." )]
    [SerializeField]
    private bool _different_neighbor   = true;
    [SerializeField]
    private float _show_distance  = 50;
    /// <summary>
    /// Starts at -1 so the first pick never matches it. This is one field for all channels, so the
    /// no-repeat rule compares with the last unit spawned in any channel.
    /// </summary>
    private int _prefab_index_prev = -1;
    
    private Transform _player;
    private Transform Player {
        get {
            if ( _player == null && GameObject.FindGameObjectWithTag ( "Player" ) != null ) {
                _player = GameObject.FindGameObjectWithTag ( "Player" ). transform;
            }
            
            return _player;
        }

    }
    
    /// <summary>
    /// With fewer than two prefabs this returns 0 and leaves _prefab_index_prev unchanged.
    /// Otherwise it redraws while the pick equals the previous index. For example, with 3 prefabs
    /// and a previous index of 2, a draw of 2 is rerolled until it gives 0 or 1.
    /// </summary>
    private int GetNextUnitIndex ( int totalCount ) {
        if ( totalCount < 2 ) {
            return 0;
        }
        
        int nextIndex = Random. Range ( 0 , totalCount );
        if ( _different_neighbor ) {
            for ( ; nextIndex == _prefab_index_prev; ) nextIndex = Random. Range ( 0 , totalCount );
            
        }
        
        _prefab_index_prev = nextIndex;
        return nextIndex;
    }
    
    private void GenerateChannel ( int channel ) {
        BGChannel chInfo = _BG_Channels[channel];
        int nbPrefabs = _BG_Channels[channel]._unit_prefabs.Length;
        int nextPrefabIndex = GetNextUnitIndex ( nbPrefabs );
        GameObject nextPrefab = chInfo. _unit_prefabs[nextPrefabIndex];
        
        Vector3 nextPosition = new Vector3 ( 0 , 0 , chInfo. NextSpawnPositionZ );
        nextPosition.y += _height_offset;
        
		GameObject unitCreated = PoolMan.Instance.SpawnBG(nextPrefab, nextPosition, Quaternion.identity);

        BGUnit bgUnit = unitCreated. GetComponent < BGUnit > ();
        if ( bgUnit == null ) {
            bgUnit = unitCreated. AddComponent < BGUnit > ();
        }
        
        // The unit needs its length so it can tell when the player has passed its far end.
        bgUnit. UnitLength = chInfo._length;
        
        // Example: with a next z of 0 and a length of 20, the unit is placed at 0, the closest z
        // becomes 0 and the next z becomes 20.
        chInfo. CurrentUnitClosest_Z = chInfo. NextSpawnPositionZ;
        chInfo. NextSpawnPositionZ += chInfo._length;
    }
    
    private void CreateNextUnit () {
        for ( int ch = 0; ch < _BG_Channels.Length; ch++ ) {
            if ( _BG_Channels[ch] == null ) {
                continue;
            }
            
            // At most one unit is spawned per channel per tick. Example: with a closest z of 40, a
            // player z of 0 and a show distance of 50, 40 < 50, so a unit is spawned.
            if ( _BG_Channels[ch]. CurrentUnitClosest_Z - Player. position. z < _show_distance ) {
                GenerateChannel ( ch );
            }
            
        }

    }
    
    void Start () {
        StartCoroutine ( UpdateBGUnitCreation () );
    }
    
    
    IEnumerator UpdateBGUnitCreation () {
        while ( true ) {
            // The wait comes first, so nothing spawns until one second after Start.
            yield return new WaitForSeconds ( 1f );
            CreateNextUnit ();
            
        }

    }

}
