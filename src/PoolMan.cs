using UnityEngine;
using PathologicalGames;

/// <summary>
/// Pools of the objects spawned again and again: items, effects and background units. A spawned
/// object is switched on again on every spawn, so its OnEnable runs each time.
/// </summary>
public class PoolMan : Singleton_DontDestroy<PoolMan>
{
	public static PoolMan Instance
	{
		get { return InstanceBase; }
	}

	SpawnPool _items;
	SpawnPool _particles;
	SpawnPool _bg;

	protected override void Awake()
	{
		base.Awake();
		_items = CreatePool("Items");
		_particles = CreatePool("Particles");
		_bg = CreatePool("BG");
	}

	SpawnPool CreatePool(string pool_name)
	{
		SpawnPool pool = PoolManager.Pools.Create(pool_name);
		pool.transform.SetParent(transform);
		return pool;
	}

	public GameObject SpawnItem(GameObject prefab)
	{
		return SpawnItem(prefab, prefab.transform.position, prefab.transform.rotation);
	}

	public GameObject SpawnItem(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		return _items.Spawn(prefab.transform, pos, rot).gameObject;
	}

	public void DespawnItem(GameObject item)
	{
		DespawnItem(item.transform);
	}

	/// <summary>
	/// An object the pool did not spawn is destroyed instead.
	/// </summary>
	public void DespawnItem(Transform item)
	{
		if (_items.IsSpawned(item))
		{
			_items.Despawn(item);
		}
		else
		{
			Destroy(item.gameObject);
		}
	}

	public ParticleSystem SpawnParticle(ParticleSystem prefab, Vector3 pos, Quaternion rot)
	{
		return _particles.Spawn(prefab, pos, rot);
	}

	public GameObject SpawnBG(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		return _bg.Spawn(prefab.transform, pos, rot).gameObject;
	}

	public void DespawnBG(Transform unit)
	{
		if (_bg.IsSpawned(unit))
		{
			_bg.Despawn(unit);
		}
	}
}
