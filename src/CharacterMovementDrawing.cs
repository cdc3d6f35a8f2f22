/*
 * Draws the predicted jump arc with ten curve markers while the player charges a jump. Start
 * spawns the markers from BlankSpaceMarkerGenerator's curve prefab, one per frame. Each Update,
 * when either show flag is on and ControllerJumper reports charging, the code computes the landing
 * offset from hold time and the GameDynamics values. It then places marker i at the point (i+1)/10
 * of the way through the flight.
 */
using System.Collections;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class CharacterMovementDrawing : MonoBehaviour
{
	private ControllerJumper _jumper;
	public ControllerJumper Jumper{
		get { 
			if( _jumper==null ){
				_jumper = GetComponent<ControllerJumper>();
			}
			return _jumper; 
		}
	}

	protected GameDynamics	MyCharacterDynamics{ 
		get{ 
			return GameDynamics.Instance;
		}
	}

	private Vector3 _velocity;
	private Vector3 _moveVector;
	private Vector3 _spot_landing;
	private Vector3 _spot_highest;
	private float _travel_time;

	private bool	_show_marker;
	private bool	_show_marker_default;

	/// <summary>
	/// The ten slots start null and are filled over ten frames. The show setters and
	/// ShowMarkerByCount touch every slot without a null check, so calling them before the slots
	/// are filled throws.
	/// </summary>
	private GameObject[] _marker_curve = new GameObject[10];
	
	public bool ShowMarker {
		get{ return _show_marker; }
		set{ 
			for( int i=0; i<_marker_curve.Length; i++ ){
				_marker_curve[i].SetActive(value);
			}
			// Moves enabled markers to the world origin, so they show no stale positions until the
			// next Update places them.
			if( value ){
				for( int i=0; i<_marker_curve.Length; i++ ){
					_marker_curve[i].transform.position = Vector3.zero;
				}
			}
			_show_marker = value; 
		}
	}
	public bool ShowMarkerDefault {
		get{ return _show_marker_default; }
		set{ 
			for( int i=0; i<_marker_curve.Length; i++ ){
				_marker_curve[i].SetActive(value);
			}
			if( value ){
				for( int i=0; i<_marker_curve.Length; i++ ){
					_marker_curve[i].transform.position = Vector3.zero;
				}
			}
			_show_marker_default = value; 
		}
	}

	/// <summary>
	/// For example, curve_amount 3 enables slots 0 to 2 and hides 3 to 9; any positive count sets
	/// the default flag and leaves _show_marker alone.
	/// </summary>
	public void ShowMarkerByCount(int curve_amount)
	{
		for( int i=0; i<_marker_curve.Length; i++ ){
			if( i < curve_amount ){
	 			_marker_curve[i].SetActive(true);
			}else{
				_marker_curve[i].SetActive(false);
			}
			_marker_curve[i].transform.position = Vector3.zero;
		}

		if( curve_amount > 0 ){
			_show_marker_default = true;
		}else{
			_show_marker_default = false;
		}
	}
	IEnumerator InitMarkerCurve()
	{
		for( int i=0; i<_marker_curve.Length; i++ ){
			_marker_curve[i]  = Instantiate( BlankSpaceMarkerGenerator.Instance.MarkerPrefabCurve );
			yield return null;
		}
	}

	void Start()
	{
		StartCoroutine(InitMarkerCurve());
	}

	void Update()
	{
		if( _show_marker || _show_marker_default ){
			if( Jumper.IsCharging ){
				MoveMarker_Horizontal();
				MoveMarker_Curve();
			}
		}
	}

	void MoveMarker_Horizontal()
	{
        _moveVector = transform.TransformDirection(Vector3.forward);
		// Travel time is hold time times the air-time factor. The landing offset is forward
		// direction times horizontal speed times travel time, still relative to the character.
		_travel_time = Jumper.ElapsedTimePressedForJump * MyCharacterDynamics.JumpAirTimeFactor;
        _velocity = _moveVector * MyCharacterDynamics.JumpHorizontalSpeed;
        _spot_landing = _travel_time * _velocity;
	}

	void MoveMarker_Curve()
	{
		// An initial upward speed of 0.5·g·T makes the height come back to zero at t = T. With g =
		// 10 and T = 1 this speed is 5; marker 4 is at t = 0.5, where y = 2.5 - 1.25 = 1.25, the
		// top of the arc. Marker 9 sits at the landing spot at height 0.
		float _velocity_y = (0.5f * MyCharacterDynamics.Gravity * _travel_time);
		for( int i=0; i<_marker_curve.Length; i++ ){
			float percent 	  = (0.1f * (i+1));
			float this_time   = _travel_time*percent;
			Vector3 this_point = _spot_landing * percent;
	        this_point.y = (_velocity_y * this_time) - (0.5f * MyCharacterDynamics.Gravity * this_time * this_time);

	       	// The null check covers markers not yet spawned during the first ten frames.
	       	if( _marker_curve[i]!=null ) _marker_curve[i].transform.position = this_point + transform.position;
		}

	}
}
