/*
 * Repeatedly instantiates a pool prefab and tears it down, first by its pool name and then with
 * every pool at once, waiting two seconds between steps.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;

public class DeleteAndCreateInSameFrame : MonoBehaviour
{
    public SpawnPool poolPrefab;

    void Start()
    {
        StartCoroutine(DoIt());
    }

    IEnumerator DoIt()
    {
        while (true)
        {
            SpawnPool pool = Instantiate(poolPrefab);
            yield return new WaitForSeconds(2);
            PoolManager.Pools.Destroy(pool.poolName);

            pool = Instantiate(poolPrefab);
            yield return new WaitForSeconds(2);
            PoolManager.Pools.DestroyAll();
        }
    }
}
