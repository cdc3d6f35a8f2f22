/*
 * Plays scripted taps on the jumper's input object. Touch_Start sets Down and HeldDown, and
 * Touch_End sets Up and clears HeldDown. A coroutine clears the Down or Up flag after one frame,
 * so it reads like a real press edge, while HeldDown stays set until the touch ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoInput : MonoBehaviour 
{
	private ControllerJumper _jumper;
	public ControllerJumper Jumper 
	{
		get 
		{
			if (_jumper == null) 
			{
				_jumper = GetComponent<ControllerJumper> ();
			}
			return _jumper;
		}
	}

	private PPInput MyInput
	{
		get { return Jumper.GameInput; }
	}

	public void Touch_Start()
	{
		StartCoroutine (co_TouchStart ());
	}
	private IEnumerator co_TouchStart()
	{
		MyInput.Auto_Down = true;
		MyInput.Auto_HeldDown = true;

		yield return null;
		MyInput.Auto_Down = false;
	}

	public void Touch_End()
	{
		StartCoroutine (co_TouchEnd ());
	}
	private IEnumerator co_TouchEnd()
	{
		MyInput.Auto_Up = true;
		MyInput.Auto_HeldDown = false;

		yield return null;
		MyInput.Auto_Up = false;
	}
}
