using UnityEngine;

/// <summary>
/// Base of the managers that belong to one scene and go with it. The instance registers in Awake;
/// InstanceBase is null until then and again once the object is destroyed.
/// </summary>
public class Singleton_Destroy<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	protected static T InstanceBase
	{
		get { return _instance; }
	}

	protected virtual void Awake()
	{
		_instance = this as T;
	}
}
