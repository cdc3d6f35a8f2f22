/*
 * Shows another player's rank and name at a depth equal to their score, and drops away once the
 * local jumper passes it. The coroutine checks every 2 seconds, and every 0.2 seconds once the
 * jumper is within 7 units of depth. While the jumper is grounded and more than 5 units away
 * vertically, the marker jumps to the jumper's x and y.
 */
using System.Collections;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class CompetitorMarker : MonoBehaviour 
{
	[SerializeField]
	private TextMesh	_rank;
	[SerializeField]
	private TextMesh	_user_name;

	private Vector3		_new_position;

	void Start()
	{
		StartCoroutine(UpdatePosition());
	}

	IEnumerator UpdatePosition()
	{
		float loop_step = 2f;
		while(true)
		{
			yield return new WaitForSeconds( loop_step );

			if( GameManager.Instance.Jumper.IsOnGround ){
				if( Mathf.Abs( transform.position.y - GameManager.Instance.Jumper.transform.position.y ) >5 ){
					_new_position = GameManager.Instance.Jumper.transform.position;
					// Copies the jumper's x and y but keeps the marker's own depth, which stands
					// for the score.
					_new_position.z = transform.position.z;
					transform.position = _new_position;
				}
			}

			// Once the jumper reaches this depth, the marker gets a Rigidbody so physics makes it
			// fall, and the object is destroyed 10 seconds later.
			if( transform.position.z <= GameManager.Instance.Jumper.transform.position.z ){
				MakeMeFall();
				yield break;
			}else if( transform.position.z < (GameManager.Instance.Jumper.transform.position.z+7) ){
				// The faster interval is never set back to 2 seconds.
				loop_step = 0.2f;
			}
		}
	}

	public void SetInfo(string rank, string user_name)
	{
		_rank.text = "Rank " + rank;
		_user_name.text = user_name;
	}

	void MakeMeFall()
	{
		gameObject.AddComponent<Rigidbody>();
		Destroy( gameObject, 10f );
	}
}
