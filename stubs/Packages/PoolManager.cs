// Small working replacement for PathologicalGames PoolManager: SpawnPool components register by
// name in PoolManager.Pools; Spawn reuses a despawned instance of the prefab or makes one, places
// and activates it (so scripts get OnEnable on every spawn) and sends OnSpawned; Despawn (now or
// after a delay) deactivates it, keeps it under the pool and sends OnDespawned. Particle systems and
// audio sources spawned this way despawn themselves when they stop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
        internal static void ResetState() { Pools.Clear(); }
    }

    public class SpawnPoolsDict
    {
        public delegate void OnCreatedDelegate(SpawnPool pool);
        readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, OnCreatedDelegate> m_OnCreated = new Dictionary<string, OnCreatedDelegate>();

        public SpawnPool this[string key]
        {
            get
            {
                if (m_Pools.TryGetValue(key, out SpawnPool pool) && pool != null) return pool;
                throw new KeyNotFoundException("A Pool with the name '" + key + "' not found.");
            }
        }
        public bool ContainsKey(string poolName) { return m_Pools.TryGetValue(poolName, out SpawnPool p) && p != null; }

        public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
        {
            m_OnCreated.TryGetValue(poolName, out OnCreatedDelegate d);
            m_OnCreated[poolName] = d + createdDelegate;
        }

        /// <summary>Makes a new pool object with this name.</summary>
        public SpawnPool Create(string poolName)
        {
            GameObject go = new GameObject(poolName + "Pool");
            go.SetActive(false);
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            go.SetActive(true);
            return pool;
        }

        public bool Destroy(string poolName)
        {
            if (!m_Pools.TryGetValue(poolName, out SpawnPool pool)) return false;
            m_Pools.Remove(poolName);
            if (pool != null) UnityEngine.Object.Destroy(pool.gameObject);
            return true;
        }

        public void DestroyAll()
        {
            foreach (SpawnPool pool in new List<SpawnPool>(m_Pools.Values)) if (pool != null) UnityEngine.Object.Destroy(pool.gameObject);
            m_Pools.Clear();
        }

        internal void Add(SpawnPool pool)
        {
            m_Pools[pool.poolName] = pool;
            if (m_OnCreated.TryGetValue(pool.poolName, out OnCreatedDelegate d)) d(pool);
        }
        internal void Remove(SpawnPool pool) { if (m_Pools.TryGetValue(pool.poolName, out SpawnPool p) && p == (object)pool) m_Pools.Remove(pool.poolName); }
        internal void Clear() { m_Pools.Clear(); m_OnCreated.Clear(); }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        [NonSerialized] readonly List<Transform> m_Spawned = new List<Transform>();
        [NonSerialized] readonly List<Transform> m_Despawned = new List<Transform>();
        [NonSerialized] readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() { PoolManager.Pools.Remove(this); }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, transform.position, transform.rotation); }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            m_Despawned.RemoveAll(t => t == null);
            Transform inst = m_Despawned.Find(t => m_PrefabOf[t] == (object)prefab);
            if (inst != null) m_Despawned.Remove(inst);
            else
            {
                inst = Instantiate(prefab, pos, rot);
                inst.name = prefab.name + (m_PrefabOf.Count + 1).ToString("000");
                inst.gameObject.SetActive(false);
                m_PrefabOf[inst] = prefab;
            }
            // While spawned, an instance leaves the pool and goes to the active scene's root,
            // unlike PoolManager, which by default keeps spawned instances under the pool's
            // transform.
            inst.SetParent(null, false);
            SceneManager.MoveGameObjectToScene(inst.gameObject, SceneManager.GetActiveScene());
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            m_Spawned.Add(inst);
            inst.gameObject.BroadcastMessage("OnSpawned", this);
            return inst;
        }

        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            ParticleSystem ps = Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
            ps.Play();
            StartCoroutine(DespawnWhenDone(ps.transform, () => ps.IsAlive(true)));
            return ps;
        }

        public AudioSource Spawn(AudioSource prefab) { return Spawn(prefab, transform.position, transform.rotation); }
        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
        {
            AudioSource src = Spawn(prefab.transform, pos, rot).GetComponent<AudioSource>();
            src.Play();
            StartCoroutine(DespawnWhenDone(src.transform, () => src.isPlaying));
            return src;
        }

        IEnumerator DespawnWhenDone(Transform inst, Func<bool> busy)
        {
            yield return null;
            while (IsSpawned(inst) && busy()) yield return null;
            if (IsSpawned(inst)) Despawn(inst);
        }

        public bool IsSpawned(Transform instance) { return instance != null && m_Spawned.Contains(instance); }

        public void Despawn(Transform instance)
        {
            if (!IsSpawned(instance)) { Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not spawned here"); return; }
            m_Spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            m_Despawned.Add(instance);
            instance.gameObject.BroadcastMessage("OnDespawned", this);
        }

        public void Despawn(Transform instance, float seconds) { StartCoroutine(DespawnLater(instance, seconds)); }

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance)) Despawn(instance);
        }
    }
}
