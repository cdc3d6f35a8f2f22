/*
 * Reads pointer presses either from the left mouse button or from scripted auto flags. Each up,
 * down or held query returns true when UserInput is on and the real button matches. Otherwise it
 * falls back to the matching auto flag, so scripted taps still register while UserInput is off.
 * Subclasses add a check for whether the pointer is over UI, for mouse or touch.
 */
using UnityEngine;

public class PPInput
{
    // Properties
    private bool _user_input = true;
	public bool UserInput 
	{
		get { return _user_input; }
		set { _user_input = value; }
	}

	private bool _auto_Up;
	public bool Auto_Up
	{
		get { return _auto_Up; }
		set { _auto_Up = value; }
	}

	private bool _auto_Down;
	public bool Auto_Down
	{
		get { return _auto_Down; }
		set { _auto_Down = value; }
	}

	private bool _auto_HeldDown;
	public bool Auto_HeldDown
	{
		get { return _auto_HeldDown; }
		set { _auto_HeldDown = value; }
	}
	// ==============

	public virtual bool GetInputUp()
	{
		if (UserInput && Input.GetMouseButtonUp (0)) 
		{
			return true;
		}

		return _auto_Up; 
	}

	public virtual bool GetInputDown()
	{
		if (UserInput && Input.GetMouseButtonDown (0)) 
		{
			return true;
		}

		return _auto_Down;
	}

	public virtual bool GetInputHeldDown()
    {
		if (UserInput && Input.GetMouseButton (0)) 
        {
            return true;
        }

		return _auto_HeldDown;
    }

	/// <summary>
	/// Position always comes from the mouse, including in the touch subclass, since no subclass
	/// overrides these.
	/// </summary>
	public virtual float GetInputX()
    {
        return Input.mousePosition.x;
    }

	public virtual float GetInputY()
    {
        return Input.mousePosition.y;
    }

    /// <summary>
    /// The base input never reports a UI hit, so callers treat the pointer as over the game world.
    /// </summary>
    public virtual bool IsPointerOverUIObject()
    {
        return false;
    }
}

public class PPInput_Mouse : PPInput
{
    public override bool IsPointerOverUIObject()
    {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }
}

/// <summary>
/// The tutorial's mouse input: the same checks, reading the scripted flags that AutoInput sets.
/// </summary>
public class PPInput_Mouse_Tutorial : PPInput_Mouse
{ 
	public override bool GetInputUp()
	{
		if (UserInput && Input.GetMouseButtonUp (0)) 
		{
			return true;
		}

		return Auto_Up; 
	}

	public override bool GetInputDown()
	{
		if (UserInput && Input.GetMouseButtonDown (0)) 
		{
			return true;
		}

		return Auto_Down;
	}

	public override bool GetInputHeldDown()
	{
		if (UserInput && Input.GetMouseButton (0)) 
		{
			return true;
		}

		return Auto_HeldDown;
	}
}

public class PPInput_Touch : PPInput
{
    protected float _min_move_distance;

    public override bool IsPointerOverUIObject()
    {
        UnityEngine.EventSystems.EventSystem eventSystem = UnityEngine.EventSystems.EventSystem.current;
        // Needs at least one active touch. Both must hold: the first finger is over a UI object
        // and the event system has something selected.
        return eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && eventSystem.currentSelectedGameObject != null;
    }
}
