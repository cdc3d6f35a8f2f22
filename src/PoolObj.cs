using UnityEngine;
using PathologicalGames;

/// <summary>
/// Base of scripts on pooled objects: Init runs each time the pool spawns the object.
/// </summary>
public class PoolObj : MonoBehaviour
{
	void OnSpawned(SpawnPool pool)
	{
		Init();
	}

	protected virtual void Init()
	{
	}
}
