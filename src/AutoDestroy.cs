/*
 * Destroys its GameObject a serialized number of seconds after Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	[SerializeField]
	private float						_life_time_in_second;
	
	void Start () {
		Destroy( gameObject, _life_time_in_second);
	}
}
