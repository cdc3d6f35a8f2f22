/*
 * Drives one wandering character in the crane game as a timed hop loop built on a
 * CharacterController, an Animator and Invoke. Update runs the animation checks only while
 * unpaused and while the game state is the crane game; LateUpdate then moves the controller each
 * frame from the hop values those checks set. The animator flags jump_landing, jump_ready and
 * jump_start act as shared state. A landing on the ground starts Idle, which schedules Ready and
 * then Jump, and touching ground after jump_start sets jump_landing again. Pausing clears the
 * flags and pending invokes, and unpausing restarts the loop through startAnim.
 */
using UnityEngine;
using System.Collections;

public class CrainCharacter : MonoBehaviour
{
	
	#region Variables

	private Vector3 _moveVector;
	private Vector3 _velocity;

	/// <summary>
	/// Kept across frames so gravity builds on it; it is replaced only when Jump sets _doJump.
	/// </summary>
	private float _velocity_vertical;
	private bool _doJump;
	/// <summary>
	/// Random hop strength from JumpBegin, between 0.2 and 0.4, scaling both the sideways and the
	/// upward hop speed.
	/// </summary>
	private float _elapsed_time_pressed = 0;

	protected Animator _animator = null;
	protected Rigidbody _rb = null;
	private CharacterController _controller = null;
	protected Vector3 _char_direction = new Vector3();

	#endregion

	#region Public Variables
	
	private float _idle_time = 1.0f;
	private float _jump_ready_time = 0.5f;
	private float _jump_force_vertical = 20f;
	private float _jump_force_horizontal = 7f;
	/// <summary>
	/// Holds isGrounded as read at the end of the previous Update_AnimationState call, not the
	/// current value.
	/// </summary>
	private bool _is_character_on_ground = true;

	private eCharacterID _character_ID;
	private bool _can_move = true;

	protected Animator MyAnimator
	{
		get
		{
			if(_animator == null)
			{
				_animator = GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}
	protected CharacterController MyCharacterController
	{
		get
		{
			if(_controller == null)
			{
				_controller = GetComponent<CharacterController>();
			}
			return _controller;
		}
	}
	protected GameDynamics MyCharacterDynamics
	{
		get
		{
			return GameDynamics.Instance;
		}
	}
	public bool CanMove
	{
		set    { _can_move = value; }
		get    { return _can_move; }
	}
	public eCharacterID CharacterID
	{
		set    { _character_ID = value; }
		get    { return _character_ID; }
	}
	private bool _b_pause = false;
	public bool SetMovingPause
	{
		set
		{
			_b_pause = value;
			if(!_b_pause)
			{
				MyCharacterController.enabled = true;
				CanMove = true;
				// Unpausing waits a fresh random delay before the loop is restarted through
				// jump_landing.
				StartCoroutine(startAnim());
			}
			else
			{
				InitJump();
			}
		}
		get { return _b_pause; }
	}
	#endregion

	void Start () 
	{
		StartCoroutine(startAnim());
	}

	private IEnumerator startAnim()
	{
		// The random 0 to 2 second wait staggers characters; setting jump_landing lets
		// Update_AnimationState start the first hop.
		yield return new WaitForSeconds(Random.Range(0f, 2f));
		MyAnimator.SetBool("jump_landing",true);
	}

	void Update_Velocity()
	{
		_moveVector = transform.TransformDirection(Vector3.forward);
		
		// Sideways drift is cut while on the ground, below y = -2 or while moves are off, so a
		// character travels sideways only in mid-air.
		if( _is_character_on_ground || (transform.position.y < -2) || !CanMove)
		{
			_moveVector.x = 0;
			_moveVector.z = 0;
		}

		// With _elapsed_time_pressed at 0.3, sideways speed is 7 × 0.3 = 2.1 units per second
		// along the facing direction.
		_velocity = _moveVector * _jump_force_horizontal * _elapsed_time_pressed;

		if (_doJump == true)
		{
			// The hop impulse is applied once per Jump; with 0.3 it is 20 × 0.3 = 6 upward, after
			// which the GameDynamics gravity lowers it every frame.
			_velocity_vertical = _jump_force_vertical * _elapsed_time_pressed;
			_doJump = false;
		}

		_velocity_vertical -= (MyCharacterDynamics.Gravity * Time.deltaTime);
		_velocity.y = _velocity_vertical;

		// Move the controller
		MyCharacterController.Move(_velocity * Time.deltaTime);
	}

	void Update_AnimationState()
	{
		// A landing that is not mid-hop starts the next cycle; clearing jump_landing first keeps
		// Idle from starting again on later frames.
		if( _is_character_on_ground && MyAnimator.GetBool("jump_landing") && 
		   !MyAnimator.GetBool("jump_start") && !MyAnimator.GetBool("jump_ready"))
		{
			MyAnimator.SetBool("jump_landing", false);
			Idle();
		}
		// Because _is_character_on_ground holds the previous call's value, ground is needed on two
		// checks in a row; jump_ready being off means Jump has already run.
		if( _is_character_on_ground && MyCharacterController.isGrounded &&
		   MyAnimator.GetBool("jump_start") && !MyAnimator.GetBool("jump_ready"))
		{
			MyAnimator.SetBool("jump_start", false);
			MyAnimator.SetBool("jump_ready", false);
			MyAnimator.SetBool("jump_landing", true);
		}
		_is_character_on_ground = MyCharacterController.isGrounded;
	}

	void Idle()
	{
		JumpBegin();
		Invoke("Ready", _idle_time);
	}

	void Ready()
	{
		MyAnimator.SetBool("jump_ready", true);
		Invoke("Jump", _jump_ready_time);
	}

	void Jump()
	{		
		MyAnimator.SetBool("jump_ready", false);
		MyAnimator.SetBool("jump_start", true);
		_doJump = true;
	}

	void JumpBegin()
	{
		// Each unit range picks one direction, and a boundary value goes to the earlier branch:
		// 1.0 gives right, 2.0 forward, 3.0 left, and 4.0 falls to back.
		float direction = Random.Range(0f, 4f); 
		if( direction >= 0f && direction <= 1f ) {
			_char_direction = Vector3.right;
		} else if( direction >= 1f && direction <= 2f ) {
			_char_direction = Vector3.forward;
		} else if( direction >= 2f && direction <= 3f ) {
			_char_direction = Vector3.left;
		} else {
			_char_direction = Vector3.back;
		}
		transform.rotation = Quaternion.LookRotation(_char_direction);
		
		_elapsed_time_pressed = Random.Range(0.2f, 0.4f);
		CanMove = true;
	}
	
	public void PlayIdleAnimation()
	{	
		// With the controller disabled, both Update and LateUpdate skip this character, so it
		// stays where it is while the animation plays.
		MyCharacterController.enabled = false;
		CanMove = false;
		MyAnimator.SetBool("jump_ready", false);
		MyAnimator.SetBool("jump_start", false);
		MyAnimator.SetBool("jump_landing", false);
		MyAnimator.PlayInFixedTime("Catched");
	}

	public void InitJump()
	{	
		// A hop that is still due from Idle or Ready would go off while stopped.
		CancelInvoke();
		MyCharacterController.enabled = false;
		MyAnimator.SetBool("jump_ready", false);
		MyAnimator.SetBool("jump_start", false);
		MyAnimator.SetBool("jump_landing", false);
		_doJump = false;
	}

	public void CatchedByUFO() 
	{
		InitJump();
	}

	void Update()
	{
		if(SetMovingPause)
		{
			return;
		}	
		if (GameManager.Instance == null)
		{
			return;
		}
		if(GameManager.Instance.gameState != eGameState.GS_CrainGame)
		{
			return;
		}

		if(MyCharacterController != null && MyCharacterController.enabled)
		{
			Update_AnimationState();
		}
	}

	void LateUpdate()
	{
		if(SetMovingPause)
		{
			return;
		}		
		if((MyCharacterController != null) && MyCharacterController.enabled)
		{
			Update_Velocity();
		}
	}
}
