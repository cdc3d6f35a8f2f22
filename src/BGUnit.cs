/*
 * Returns a pooled background unit to PoolMan once the tagged Player is far enough past it. It
 * checks every three seconds, starting each time the unit is enabled.
 */
using UnityEngine;
using System.Collections;

public class BGUnit : MonoBehaviour {
    
    private Transform _player;
    private float _unit_length;

    private Transform Player {
        get {
            // The player transform is kept only after it has been found; until then each lookup is
            // tried again.
            if ( _player == null && GameObject.FindGameObjectWithTag ( "Player" ) != null ) {
                _player = GameObject.FindGameObjectWithTag ( "Player" ). transform;
            }
            
            return _player;
        }

    }

    public float UnitLength {
        get { return _unit_length; }

        set { _unit_length = value; }

    }

    /// <summary>
    /// Runs each time the unit is spawned from the pool, since despawning it stops the loop.
    /// </summary>
    void OnEnable () {
        StartCoroutine ( UpdateLazy () );
    }

    IEnumerator UpdateLazy () {
        
        while ( true ) {
            yield return new WaitForSeconds ( 3f );
            if ( Player ) {
                // A unit is despawned when the player passes its start z plus its length plus 5.
                // Example: a unit at z 100 with a length of 20 despawns once the player z exceeds
                // 125.
                if ( Player.position.z > transform.position.z + UnitLength + 5 ) {
					PoolMan.Instance.DespawnBG(transform);
                }
            }
        }
    }
}
