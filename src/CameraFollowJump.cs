using UnityEngine;

/// <summary>
/// The game camera: keeps its offset behind and above the player, easing toward it each frame.
/// </summary>
public class CameraFollowJump : MonoBehaviour
{
	[SerializeField]
	CameraSettings _settings;

	Transform _player;

	public CameraSettings Settings
	{
		get { return _settings; }
	}

	void LateUpdate()
	{
		if (_player == null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player == null)
			{
				return;
			}
			_player = player.transform;
		}

		Follow(transform, _player, _settings);
	}

	/// <summary>
	/// Height and distance ease separately, each by its damping per second.
	/// </summary>
	public static void Follow(Transform cam, Transform target, CameraSettings settings)
	{
		Vector3 goal = target.position + settings._cam_position;
		Vector3 pos = cam.position;
		pos.x = goal.x;
		pos.y = Mathf.Lerp(pos.y, goal.y, settings._damping_position_height * Time.deltaTime);
		pos.z = Mathf.Lerp(pos.z, goal.z, settings._damping_position_forward * Time.deltaTime);
		cam.position = pos;

		Quaternion look = Quaternion.LookRotation(target.position + settings._look_target - cam.position);
		cam.rotation = Quaternion.Slerp(cam.rotation, look, settings._damping_look_at * Time.deltaTime);
	}
}
