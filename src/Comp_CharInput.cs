/*
 * Turns a horizontal mouse or touch drag into a step through the characters of the current theme.
 * A drag longer than revokePosVal moves the character index on the shared UI_Character by one. The
 * index is kept within bounds.
 */
using UnityEngine;

public class Comp_CharInput : MonoBehaviour
{
	public Camera cam;
	public UI_Character uiChar;

	public float revokePosVal;

	private bool _isMouseDown;
	private Vector3 _mouseDownPos;

	void Update()
	{


		if(Input.GetMouseButtonDown(0))
		{	
			_isMouseDown = true;
			_mouseDownPos = Input.mousePosition;

		}	
		else if(Input.GetMouseButtonUp(0) && _isMouseDown )
		{
			Vector3 upPos = Input.mousePosition;

			// A drag to the right steps back to the previous index, and a drag to the left steps
			// forward.
			if(upPos.x > _mouseDownPos.x)
			{
				if(upPos.x - _mouseDownPos.x > revokePosVal)
				{
					LeftIndex();
				}
			}
			if(upPos.x < _mouseDownPos.x)
			{
				if(_mouseDownPos.x - upPos.x > revokePosVal)
				{
					RightIndex();
				}
			}

			_isMouseDown = false;
		}
	}	

	public void LeftIndex()
	{
		if(uiChar.currCharIndex - 1 < 0)
			return;

		uiChar.currCharIndex--;
	}

	public void RightIndex()
	{
		// The step is refused when the index is already the last slot, which is the theme's
		// character count minus one.
		if(uiChar.currCharIndex + 1 > uiChar.GetCurrentThemeCharacterSize() - 1)
			return;
		
		uiChar.currCharIndex++;
	}

}
