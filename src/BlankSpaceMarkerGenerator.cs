/*
 * Keeps one ground marker object under the player and moves it on request. Start waits frame by
 * frame until an object tagged "Player" exists, then spawns the marker prefab, hidden, at that
 * position. ShowBlankMarkerNow creates the marker if it does not exist yet. The update methods
 * copy the player's position, lowered by 0.1 units, or the player's rotation onto the marker.
 * UpdatePosition, UpdateRotation and ResetRotation expect the marker to exist already.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlankSpaceMarkerGenerator : Singleton_Destroy<BlankSpaceMarkerGenerator>
{
	[SerializeField]
	private GameObject _marker_prefab;
	[SerializeField]
	private GameObject _marker_prefab_landing;
	[SerializeField]
	private GameObject _marker_prefab_curve;

	public GameObject GetMarkerPrefab()
	{
		return _marker_prefab;
	}
	public GameObject MarkerPrefabCurve{
		get{ return _marker_prefab_curve; }
	}
	public GameObject MarkerPrefab_Landing{
		get{ return _marker_prefab_landing; }
	}
	public static BlankSpaceMarkerGenerator Instance{
		get{ return InstanceBase; }
	}
	private Transform _player;
	/// <summary>
	/// Searches by tag on every access while the cached reference is null, and returns null when no
	/// object is tagged "Player".
	/// </summary>
	private Transform Player{
		get{ 
			if( _player==null && GameObject.FindGameObjectWithTag("Player")!=null ){
				_player = GameObject.FindGameObjectWithTag("Player").transform;
			}
			return _player; 
		}
	}

	private GameObject _marker;

	void Start()
	{
		StartCoroutine(co_CreateMarker());
	}

	void CreateMarker()
	{
		_marker = Instantiate(_marker_prefab, Player.position, Quaternion.identity);
		_marker.SetActive(false);
	}

	IEnumerator co_CreateMarker()
	{
		while( Player==null ){
			yield return null;
		}
		CreateMarker();
	}
	public void ShowBlankMarkerNow(bool show)
	{
		if( _marker==null ) CreateMarker();
		
		_marker.SetActive(show);
	}
	public void UpdateBlankMarker_Landing()
	{
		ShowBlankMarkerNow(true);
		Vector3 new_position = Player.position;
        new_position.y -= 0.1f;
		// Snaps depth to the nearest whole unit, so player z 4.6 gives 5; Mathf.Round sends exact
		// halves to the even number, so 4.5 gives 4.
		new_position.z = Mathf.Round( Player.position.z );
		_marker.transform.position = new_position;
	}
	public void UpdatePosition()
	{ 
		Vector3 new_position = Player.position;
        new_position.y -= 0.1f;
		_marker.transform.position = new_position;
	}
	public void UpdateRotation()
	{
		_marker.transform.rotation = Player.rotation;
	}
	public void ResetRotation()
	{
		_marker.transform.rotation = Quaternion.identity;
	}
}
