/*
 * Uses the SpawnPool on this GameObject to spawn a sound at this object's pose every spawnInterval
 * seconds with a random pitch. When musicPrefab is set, it also runs a one-shot sequence that
 * spawns music and ends it by despawning or by stopping it.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour
{
    public AudioSource prefab;
    public AudioSource musicPrefab;

    SpawnPool pool;
    public float spawnInterval = 2;

    void Start()
    {
        pool = GetComponent<SpawnPool>();
        StartCoroutine(Spawner());
        if (musicPrefab != null)
        {
            StartCoroutine(MusicSpawner());
        }
    }

    IEnumerator MusicSpawner()
    {
        AudioSource music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2);

        // Despawn test
        pool.Despawn(music.transform);
        yield return new WaitForSeconds(1);

        // Stop test
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2);

        // Stop only ends playback; unlike the earlier Despawn, the instance is not handed back to
        // the pool.
        music.Stop();
        yield return new WaitForSeconds(1);

        // Stop test 2
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2);
        music.Stop();
    }

    IEnumerator Spawner()
    {
        while (true)
        {
            AudioSource instance = pool.Spawn(prefab, transform.position, transform.rotation);
            instance.pitch = Random.Range(0.7f, 1.4f);
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
