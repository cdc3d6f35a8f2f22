/*
 * Holds shared pressed flags for five on-screen buttons behind a singleton, written by SetKeyState
 * and read by GetKeyPressed through the same key names. UIButtonEventHandler only logs pointer
 * down and up.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIButtonEventHandler : EventTrigger {
    /// <summary>
    /// Neither override calls the base EventTrigger method, so only the log line runs for these
    /// events.
    /// </summary>
    public override void OnPointerDown( PointerEventData data ) {
		Debug.Log("OnPointerDown called.");
    }

    public override void OnPointerUp( PointerEventData data ) {
		Debug.Log("OnPointerUp called.");
    }
}

public class UIEventManager : Singleton_DontDestroy<UIEventManager> {
	private bool _b_pressed_up		= false;
	private bool _b_pressed_down	= false;
	private bool _b_pressed_left	= false;
	private bool _b_pressed_right	= false;
	private bool _b_pressed_catch	= false;

	public static UIEventManager Instance {
		get { return Singleton_DontDestroy<UIEventManager>.InstanceBase; }
	}

	/// <summary>
	/// Names must match exactly, in upper case; any other string returns false here, and
	/// SetKeyState ignores it.
	/// </summary>
	public bool GetKeyPressed(string key_name) {
		bool isPressed = false;

		switch( key_name ) {
			case "UP" : isPressed = _b_pressed_up; break;
			case "DOWN" : isPressed = _b_pressed_down; break;
			case "LEFT" : isPressed = _b_pressed_left; break;
			case "RIGHT" : isPressed = _b_pressed_right; break;
			case "CATCH" : isPressed = _b_pressed_catch; break;
		}

		return isPressed;
	}

	public void SetKeyState( string key_name, bool is_pressed ) {
		switch( key_name ) {
			case "UP" : _b_pressed_up = is_pressed; break;
			case "DOWN" : _b_pressed_down = is_pressed; break;
			case "LEFT" : _b_pressed_left = is_pressed; break;
			case "RIGHT" : _b_pressed_right = is_pressed; break;
			case "CATCH" : _b_pressed_catch = is_pressed; break;
		}
	}

}
