using UnityEngine;

/// <summary>
/// The tutorial's camera: follows like CameraFollowJump, with its settings, but only while UpdateCam
/// is on, and stays still once LockPosition is set.
/// </summary>
public class CameraFollowJump_Tutorial : MonoBehaviour
{
	CameraSettings _settings;
	Transform _player;
	bool _update_cam;
	bool _lock_position;

	public bool UpdateCam
	{
		set { _update_cam = value; }
	}

	public bool LockPosition
	{
		set { _lock_position = value; }
	}

	public void SetProperty(CameraFollowJump cam)
	{
		_settings = cam.Settings;
	}

	void LateUpdate()
	{
		if (!_update_cam || _lock_position)
		{
			return;
		}

		if (_player == null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player == null)
			{
				return;
			}
			_player = player.transform;
		}

		CameraFollowJump.Follow(transform, _player, _settings);
	}
}
