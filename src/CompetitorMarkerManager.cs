/*
 * Spawns one competitor marker per call, placed along z at the competitor's score and labelled
 * with rank and name.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class CompetitorMarkerManager : Singleton_DontDestroy<CompetitorMarkerManager>
{

	[SerializeField]
	private GameObject	_marker;

	public static CompetitorMarkerManager Instance{
		get{ return InstanceBase; }
	}

	public void CreateMarker(Competitor_Info info)
	{
		GameObject marker = Instantiate(_marker, new Vector3(0, 0, (float)info._score), Quaternion.identity);

		// An entry whose ID matches the local social user is labelled "Me" instead of by name.
		if( UnityEngine.Social.localUser.id == info._ID ){
			info._name = "Me";
		}
		marker.GetComponentInChildren<CompetitorMarker>().SetInfo(info._rank.ToString(), info._name);
	}
}
