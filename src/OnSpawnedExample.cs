#region Using Statements
using UnityEngine;
using PathologicalGames;
#endregion

/// <summary>
/// SpawnPool client classes can define OnSpawned() and OnDespawned() methods.
/// This one logs when it is spawned and despawned.
/// </summary>
public class OnSpawnedExample : MonoBehaviour
{

    /// <summary>
    /// SpawnPool finds these methods by name, so keep both names and the single SpawnPool parameter
    /// unchanged for the log lines to appear.
    /// </summary>
    void OnSpawned(SpawnPool pool)
    {
        Debug.Log(
            string.Format("OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.",
                name,
                pool.poolName
            )
        );
    }


    // OnDespawned executes after the instance has been despawned. 
    void OnDespawned(SpawnPool pool)
    {
        Debug.Log(
            string.Format("OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.",
                name,
                pool.poolName
            )
        );
    }
}
