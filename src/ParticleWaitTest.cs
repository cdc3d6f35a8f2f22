/*
 * Loops forever spawning a particle system from a named pool. After each spawn it waits until that
 * emitter and its children are no longer alive, then spawns one copy with a two-second timed
 * despawn and, two seconds later, another plain spawn.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour
{
    public string particlesPoolName;
    public ParticleSystem particleSystemPrefab;
    public float spawnInterval = 0.25f;
    
    IEnumerator Start()
    {
        // The pool lookup and the prefab's position and rotation are read once, so later changes
        // to them are not seen by the loop.
        var particlesPool = PoolManager.Pools[particlesPoolName];
        ParticleSystem prefab = particleSystemPrefab;
        Vector3 prefabPos = particleSystemPrefab.transform.position;
        Quaternion prefabRot = particleSystemPrefab.transform.rotation;

        while (true)
        {
            yield return new WaitForSeconds(this.spawnInterval);

            ParticleSystem emitter = particlesPool.Spawn(prefab, prefabPos, prefabRot);

            // Check every 3 seconds while the emitter is still alive
            while (emitter.IsAlive(true))
            {
                yield return new WaitForSeconds(3);
            }

            ParticleSystem inst = particlesPool.Spawn(prefab, prefabPos, prefabRot);
            particlesPool.Despawn(inst.transform, 2f);

            yield return new WaitForSeconds(2);
            particlesPool.Spawn(prefab, prefabPos, prefabRot);
        }
    }
}
