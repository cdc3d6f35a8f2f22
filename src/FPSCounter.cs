/*
 * Draws a frame-time and FPS readout in the top-left corner, averaging unscaled frame deltas over
 * windows of at least 0.2 real seconds. Update accumulates and averages, and OnGUI formats the
 * latest result on every GUI pass.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour 
{ 

	Rect		_rect;
	GUIStyle	_style;
	public Color				_textColor = Color.cyan;

	private float				_measure_period = 0.2f;

	float _msec; 
	float _fps;
	string _text;
	float _start_time;
	float _total_delta_time;
	float _average_time;
	int _count;

	void Start() 
	{ 
		int w = Screen.width, h = Screen.height; 

		// Height and font size are 2% of screen height in integer math, e.g. 1080 gives 21 px, and
		// are fixed at Start.
		_rect = new Rect(0, 0, w, h * 2 / 100); 
		_style = new GUIStyle(); 
		_style.alignment = TextAnchor.UpperLeft; 
		_style.fontSize = h * 2 / 100; 
		_style.normal.textColor = _textColor; 
	} 

	void Update() 
	{ 
		// Example: 12 frames summing to 0.2 s average 0.0167 s, shown as 16.7 ms and 60 fps. The
		// frame that averages does not add its own delta to any window.
		if (Time.realtimeSinceStartup - _start_time > _measure_period && _count > 0) { 
			_average_time = _total_delta_time / _count;
			_msec = (_average_time * 1000.0f); 
			_fps = 1.0f / _average_time; 
			_start_time = Time.realtimeSinceStartup; 
			_total_delta_time = 0;
			_count = 0;
		} else {
			_total_delta_time += Time.unscaledDeltaTime;
			_count++;
		}
	} 

	void OnGUI() 
	{ 
		_text = string.Format ("{0:0.0} ms ({1:0.} fps)", _msec, _fps); 
		GUI.Label(_rect, _text, _style); 
	} 
}
