/*
 * Moves the object forward along z at Speed_horizontal per second. It also sways x and y on a sine
 * wave around the position captured in OnEnable, easing the transform toward that moving target
 * with SmoothDamp. Stop and Resume turn Update's movement off and on. OnEnable resets the anchor
 * position and turns movement back on.
 */
using UnityEngine;

public class BalloonMovement : MonoBehaviour {

	private float _initial_y;
	private float _initial_x;

    private Vector3 _position_target;
    
	public float Speed_vertical {
        get { return _speed_vertical; }
        set { _speed_vertical = value; }
    }

    public float Speed_horizontal {
        get { return _speed_horizontal; }
        set { _speed_horizontal = value; }
    }

    public float AmplitudeX {
        get { return _amplitude_x; }
        set { _amplitude_x = value; }
    }

    public float AmplitudeY {
        get { return _amplitude_y; }
        set { _amplitude_y = value; }
    }

    [SerializeField]
    private float _speed_vertical    = 0.5f;
    [SerializeField]
    private float _speed_horizontal = 1.0f;

    [SerializeField]
    private float _amplitude_x      = 0.5f;
    [SerializeField]
    private float _amplitude_y      = 0.2f;

	private bool _can_move = true;
	float smoothTime = 0.3f;
	Vector3 velocity = Vector3.zero;

	void OnEnable () {
        // The target starts at the current position, so the first SmoothDamp steps do not jump.
        _position_target = transform.position;

		_initial_y = transform.position.y;
		_initial_x = transform.position.x;
		_can_move = true;
	}

	public void Stop() {
		_can_move = false;
	}

	public void Resume() {
		_can_move = true;
	}

	// Update is called once per frame
	void Update () {
		if (!_can_move) {
			return;
		}

        _position_target.z += Speed_horizontal * Time.deltaTime;
        // X and y use the same phase and Speed_vertical, so they move in step. With amplitudes of
        // 0.5 and 0.2, the sway runs back and forth along a diagonal line. Because the phase comes
        // from Time.time, a balloon's sway depends on global time, not on when it was spawned.
        _position_target.y = Mathf.Sin(Time.time * Speed_vertical) * _amplitude_y + _initial_y;
		_position_target.x = Mathf.Sin(Time.time * Speed_vertical) * _amplitude_x + _initial_x;

        // The transform trails the target by roughly smoothTime, 0.3 seconds. velocity carries the
        // damping state from one frame to the next.
        transform.position = Vector3.SmoothDamp(transform.position, _position_target, ref velocity, smoothTime);

	}
}
