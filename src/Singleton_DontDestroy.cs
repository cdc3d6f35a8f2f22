using UnityEngine;

/// <summary>
/// Base of the managers kept across scenes. The first instance registers in Awake and keeps its
/// object on every scene load; InstanceBase is null until then. A copy that arrives later, with a
/// reloaded scene, removes itself and the first one stays.
/// </summary>
public class Singleton_DontDestroy<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	protected static T InstanceBase
	{
		get { return _instance; }
	}

	protected virtual void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}

		_instance = this as T;
		DontDestroyOnLoad(gameObject);
	}
}
